/*
 * Spawns floating resource tooltips through a scene singleton. ShowTooltip forwards to the
 * instance. The instance creates the prefab at the given position under this object with the
 * prefab's own rotation, fills in the resource icon from ResourceSettings and the count text, and
 * calls Init(2f).
 */
using TMPro;
using UnityEngine;
using ElveTro.Common.Generic;
using ElveTro.Gameplay.ResourceSystem;

namespace ElveTro.Gameplay.ObjectSystem.Mechanics
{
   public class ObjectTooltipManager : SingleObjectInScene<ObjectTooltipManager>
   {
      [SerializeField]
      private ObjectTooltip objectTooltipPrefab;

      public static void ShowTooltip(string resourceId, string count,  Vector3 position)
      {
         instance._ShowTooltip(resourceId, count, position);
      }

      public void _ShowTooltip(string resourceId, string count, Vector3 position)
      {
         var data = SGContainer.Get<ResourceSettings>().Get(resourceId);

         // This local instance hides the inherited static one for the rest of the method.
         var instance = Instantiate(objectTooltipPrefab, position,
            objectTooltipPrefab.transform.rotation, gameObject.transform);

         instance.resourceIcon.sprite = data.Icon;
         instance.resourceIcon.drawMode = SpriteDrawMode.Sliced;
         instance.resourceIcon.size = new Vector2(0.25f, 0.25f);
         instance.resourceCount.text = count.ToString();
         
         instance.Init(2f);
      }
   }
}
