/*
 * A home point for workers that share characterId. It collects regular Character units whose Index
 * is within maxCharacterIndex, plus at most one bonus worker. It registers with
 * CharacterBaseSystem while enabled and pushes counts of units on base, bonus state and debuffed
 * units to an icons indicator. Characters call OnCharactersUpdated when they arrive, leave or are
 * disabled. Magic start and end events track when "MagicBonusWorker" is running, so the bonus
 * worker is not disabled during that time. The debuff path marks one nominated worker as disabled
 * and restores it after a timed delay.
 */
using UnityEngine;
using ElveTro.Common.Times;
using ElveTro.Gameplay.ObjectBehaviourSystem;
using ElveTro.Gameplay.Indicators;
using System.Collections.Generic;
using System.Linq;
using ElveTro.Gameplay.AchievementSystem;
using ElveTro.Gameplay.MagicSystem;
using Newtonsoft.Json;

namespace ElveTro.Gameplay.CharacterSystem
{
    public class CharacterBase : ObjectBehaviour
    {
        #region Поля
        public string CharacterId => characterId;
        [SerializeField]
        private string characterId;

        public int MaxCharacterIndex => maxCharacterIndex;
        /// <summary>
        /// Workers whose Index is above this value are never added, and Character.IsReady also
        /// compares against it.
        /// </summary>
        [SerializeField, Range(1, 3)]
        private int maxCharacterIndex = 3;

        public bool ActiveBonusCharacter => activeBonusCharacter;
        [SerializeField]
        private bool activeBonusCharacter;

        /// <summary>
        /// Filled by OnEnable and RegisterCharacter without duplicates; this class only ever adds
        /// entries.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<Character> characters = new List<Character>();
        [SerializeField]
        private Character bonusCharacter;
        private Character debuffCharacter;

        /// <summary>
        /// Holds the id from the last StartUsing event, reset to "" on EndUsing.
        /// </summary>
        [SerializeField]
        private string currentMagic = "";

        /// <summary>
        /// Add and Remove are per occurrence, so one name added twice needs two EndUsingByInvoker
        /// events before it is gone.
        /// </summary>
        [SerializeField]
        private List<string> currentInvokedMagics = new List<string>();

        /// <summary>
        /// Only one indicator is driven; the one found among the children takes precedence over the
        /// one found among the parents.
        /// </summary>
        private CharacterIconsIndicator iconsIndicator;
        private CharacterIconsWithBonusIndicator bonusIconsIndicator;
        #endregion

        [SerializeField]
        private GameObject startBaseEffect;

        [SerializeField]
        private bool showEffectOnStart = false;

        /// <summary>
        /// An OnEnable that runs before this is set only registers the base; the scene scan waits
        /// until OnStart2.
        /// </summary>
        private bool isStarted;

        protected override void OnAwake()
        {
            iconsIndicator = GetComponentInChildren<CharacterIconsIndicator>();
            bonusIconsIndicator = GetComponentInParent<CharacterIconsWithBonusIndicator>();

            if (showEffectOnStart)
            {
                // The start effect and its sound fire 0.5 TimeManager time units after OnAwake.
                TimeManager.PutTimeAction(0.5f, () =>
                {
                    EM.Trigger(EventTypes.BaseSoundIndication);
                    startBaseEffect.GetComponent<ParticleSystem>().Play();
                });
            }

            EM.StartListening(MagicEventTypes.StartUsing, OnStartMagic);
            EM.StartListening(MagicEventTypes.EndUsing, OnEndMagic);

            EM.StartListening(MagicEventTypes.StartUsingByInvoker, OnStartMagicByInvoker);
            EM.StartListening(MagicEventTypes.EndUsingByInvoker, OnEndMagicByInvoker);

            EM.StartListening(EventTypes.UpdateCharacters, OnCharactersUpdated);
        }

        /// <summary>
        /// Runs the OnEnable body again, so the scan that an earlier OnEnable skipped while
        /// isStarted was false happens now.
        /// </summary>
        public override void OnStart2()
        {
            isStarted = true;

            if (isActiveAndEnabled)
                OnEnable();
        }

        private void OnEnable()
        {
            CharacterBaseSystem.RegisterBase(this);

            if (isStarted)
            {
                // Scans the whole scene. The bonus worker taken is the first one found with this
                // base's id.
                var allCharacters = FindObjectsOfType<Character>();

                var findedCharacters = allCharacters.Where(x => !x.IsBonusCharacter).ToList();

                foreach (var character in findedCharacters)
                {
                    if (character.ObjectId == characterId && character.Index <= maxCharacterIndex && !characters.Contains(character))
                        characters.Add(character);
                }

                // Reassigned on every enable, so it can become null if no active bonus worker with
                // this id is found.
                bonusCharacter = allCharacters.FirstOrDefault(x => x.IsBonusCharacter && x.ObjectId == characterId);

                OnCharactersUpdated();
            }

            // Lets every Character reread IsReady, which may rebind units to this newly enabled
            // base.
            EM.Trigger(EventTypes.UpdateBaseAfterDebuff);
        }

        private void OnDisable()
        {
            CharacterBaseSystem.UnregisterBase(this);
        }

        /// <summary>
        /// Example for the bonus-indicator branch: two of three workers are on base, an active
        /// bonus worker is on base and one worker is debuffed, so it sends (2, 1, 1,
        /// maxCharacterIndex). Bonus is -1 when there is no bonus worker or it is inactive. The
        /// debuff count equals the number of debuffed workers. In that branch debuffCharacter is
        /// also reset to the first debuffed worker, or null.
        /// </summary>
        internal void OnCharactersUpdated()
        {
            int onBaseCharacters = characters.Count(x => x.IsOnBase);

            if (iconsIndicator != null)
            {
                iconsIndicator.UpdateCharacters(onBaseCharacters);
            }
            else if (bonusIconsIndicator != null)
            {
                int bonusCharactersOnBase = -1;
                int debuffCharactersCount = 0;

                if (bonusCharacter != null)
                {
                    bonusCharactersOnBase = activeBonusCharacter ? bonusCharacter.IsOnBase ? 1 : 0 : -1;

                    if (activeBonusCharacter)
                    {
                        if (bonusCharacter.IsOnBase)
                        {
                            bonusCharactersOnBase = 1;
                        }
                        else
                        {
                            bonusCharactersOnBase = 0;
                        }
                    }
                    else
                    {
                        bonusCharactersOnBase = -1;
                    }
                }

                debuffCharacter = characters.FirstOrDefault(x => x.disabledByDebuff);

                var debuffCharactersList = characters.Where(x => x.disabledByDebuff).ToList();

                if (debuffCharacter != null)
                {
                    debuffCharactersCount = 1;
                }

                if (debuffCharactersList.Count > 1)
                {
                    debuffCharactersCount = debuffCharactersList.Count;
                }


                // The indicator is updated only while this base's own object is active.
                if (gameObject.activeSelf)
                    bonusIconsIndicator.UpdateCharacters(onBaseCharacters, bonusCharactersOnBase, debuffCharactersCount, maxCharacterIndex);
            }
        }

        /// <summary>
        /// If no bonus worker is known, it is searched among the siblings of the first regular
        /// worker, inactive ones included; FindObjectsOfType in OnEnable does not return inactive
        /// objects.
        /// </summary>
        public void ActivateBonus()
        {
            activeBonusCharacter = true;

            if (bonusCharacter != null)
            {
                bonusCharacter.gameObject.SetActive(true);
            }
            else if (this.characters != null && this.characters.Any())
            {
                var characters = this.characters[0].transform.parent.GetComponentsInChildren<Character>(true);

                bonusCharacter = characters.FirstOrDefault(x => x.IsBonusCharacter && x.ObjectId == characterId);

                if (bonusCharacter != null)
                {
                    bonusCharacter.gameObject.SetActive(true);
                }
            }

            OnCharactersUpdated();
        }

        /// <summary>
        /// Does nothing while "MagicBonusWorker" is the current magic or is still invoked.
        /// Otherwise the bonus flag is cleared and the bonus worker is disabled, at once if it is
        /// on base or on its next arrival.
        /// </summary>
        public void DisableBonus()
        {
            if (currentMagic != "MagicBonusWorker")
                if (!currentInvokedMagics.Contains("MagicBonusWorker"))
                {
                    activeBonusCharacter = false;

                    if (bonusCharacter != null)
                    {
                        bonusCharacter.DisableOnBase();
                    }
                    else if (this.characters != null && this.characters.Any())
                    {
                        var characters = this.characters[0].transform.parent.GetComponentsInChildren<Character>(true);

                        bonusCharacter = characters.FirstOrDefault(x => x.IsBonusCharacter && x.ObjectId == characterId);

                        if (bonusCharacter != null)
                        {
                            bonusCharacter.DisableOnBase();
                        }
                    }
                }
        }

        public void OnStartMagic(object data)
        {
            var magic = (MagicData)data;

            currentMagic = magic.Id;
        }

        /// <summary>
        /// Ending any magic retries DisableBonus, so the bonus worker goes away unless an invoker
        /// still holds "MagicBonusWorker".
        /// </summary>
        public void OnEndMagic(object data)
        {
            currentMagic = "";

            DisableBonus();
        }

        public void OnStartMagicByInvoker(object data)
        {
            var invokerMagicName = (string)data;

            currentInvokedMagics.Add(invokerMagicName);
        }

        public void OnEndMagicByInvoker(object data)
        {
            var invokerMagicName = (string)data;

            currentInvokedMagics.Remove(invokerMagicName);

            DisableBonus();
        }

        /// <summary>
        /// Does nothing to any unit unless SetDebuffCharacter named one first; the events and
        /// indicator refresh still run.
        /// </summary>
        public void ActivateDebuff(float time)
        {
            if (debuffCharacter != null)
            {
                // The unit is captured in a local so the timer restores this same unit, even if
                // debuffCharacter has changed in the meantime.
                var character = debuffCharacter;
                character.disabledByDebuff = true;

                // The timer ends this worker's debuff automatically after the given time.
                TimeManager.PutTimeAction(time, () =>
                {
                    debuffCharacter = character;
                    DeactivateDebuff();
                });
            }

            EM.Trigger(EventTypes.UpdateBaseAfterDebuff);

            OnCharactersUpdated();
        }

        /// <summary>
        /// Only a unit that is still flagged is restored and reactivated; the update events fire in
        /// either case.
        /// </summary>
        public void DeactivateDebuff()
        {
            if (debuffCharacter != null && debuffCharacter.disabledByDebuff)
            {
                debuffCharacter.disabledByDebuff = false;

                debuffCharacter.gameObject.SetActive(true);

                debuffCharacter = null;
            }

            EM.Trigger(EventTypes.UpdateBaseAfterDebuff);

            OnCharactersUpdated();
        }

        /// <summary>
        /// A unit whose Index exceeds maxCharacterIndex is ignored entirely, with no indicator
        /// refresh.
        /// </summary>
        public void RegisterCharacter(Character character)
        {
            if (character.Index <= maxCharacterIndex)
            {
                if (!characters.Contains(character))
                    characters.Add(character);

                OnCharactersUpdated();
            }
        }

        public void SetDebuffCharacter(Character character)
        {
            debuffCharacter = character;
        }
    }
}
