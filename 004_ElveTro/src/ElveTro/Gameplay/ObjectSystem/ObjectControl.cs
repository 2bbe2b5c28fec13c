/*
 * Main component of a scene object. It ties the object id to ObjectData cloned from
 * ObjectSettings, finds the object's ObjectTemplate and gathers the ObjectMechanic components
 * beside it. Params and Template are looked up on first access and then cached, while mechanics
 * are collected in OnStart. IsBusy reports whether any mechanic is busy, and two helpers classify
 * the object by substrings of its id.
 */
using System;
using UnityEngine;
using ElveTro.Gameplay.ObjectBehaviourSystem;

namespace ElveTro.Gameplay.ObjectSystem
{
    public class ObjectControl : ObjectBehaviour, IObject
    {
        [SerializeField] public string objectId;
        private ObjectData objectData;
        
        private ObjectTemplate template;
        [SerializeField]
        private ObjectType type;

        private ObjectMechanic[] mechanics;
        public string ObjectId
        {
            get { return objectId; }
        }
        public ObjectData Params
        {
            get
            {
                // Fetched once through GetClone for this id and reused on every later read.
                if (objectData == null)
                {
                    objectData = SGContainer.Get<ObjectSettings>().GetClone(this.objectId);
                }

                return objectData;
            }
        }

        public ObjectTemplate Template {
            get
            {
                if (template == null)
                {
                    template = GetComponentInChildren<ObjectTemplate>();
                }

                return template;
            }
        }
        public ObjectType Type
        {
            get { return type; }
        }

        public ObjectMechanic[] Mechanics
        {
            get { return mechanics; }
        }

        public override void OnStart()
        {
            base.OnStart();
            this.mechanics = GetComponents<ObjectMechanic>();
        }

        public override void OnStart3()
        {
            // The still-object counterpart of the Character's 94215: the level's bonuses apply now.
            EM.Trigger(EventTypes.StillObjectInitialized, this);
        }

        /// <summary>
        /// False until OnStart has filled mechanics, then true as soon as any one mechanic reports
        /// busy.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                if (mechanics != null)
                {
                    foreach (var m in mechanics)
                    {
                        if (m.IsBusy)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }
        
        /// <summary>
        /// Checks run in order and the first match wins: an id holding both candy and coin gives
        /// CANDY, and candie also matches ids such as candies.
        /// </summary>
        public ResourceType GetResourceType()
        {
            if (string.IsNullOrEmpty(this.objectId))
	            return ResourceType.OTHER;
	        if (this.objectId.Contains("candy") || this.objectId.Contains("candie"))
		        return ResourceType.CANDY;
	        if (this.objectId.Contains("coin"))
		        return ResourceType.COIN;
	        if (this.objectId.Contains("imagination"))
		        return ResourceType.IMAGINATION;
	        if (this.objectId.Contains("wood"))
		        return ResourceType.WOOD;
	        else
		        return ResourceType.OTHER;
        }

        /// <summary>
        /// Test order settles overlapping ids: qresource is tested before quest and resource, so
        /// such ids give QUEST_RESOURCE, while obstacle_resource gives OBSTACLE. The result does
        /// not depend on the serialized type field behind Type.
        /// </summary>
        public ObjectType GetObjectType()
        {
            if (string.IsNullOrEmpty(this.objectId))
                return ObjectType.OTHER;
            if (this.objectId.Contains("altair"))
                return ObjectType.ALTAIR;
            if (this.objectId.Contains("factory"))
                return ObjectType.FACTORY;
            if (this.objectId.Contains("qresource"))
                return ObjectType.QUEST_RESOURCE;
            if (this.objectId.Contains("quest"))
                return ObjectType.QUEST;
            if (this.objectId.Contains("obstacle"))
                return ObjectType.OBSTACLE;
            if (this.objectId.Contains("resource"))
                return ObjectType.RESOURCE;
            if (this.objectId.Contains("exchange"))
                return ObjectType.EXCHANGER;
            if (this.objectId.Contains("base"))
                return ObjectType.BASE;
            if (this.objectId.Contains("npc"))
                return ObjectType.NPC;
            else
                return ObjectType.OTHER;
        }
    }
}
