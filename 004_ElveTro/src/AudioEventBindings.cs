/*
 * Turns game, UI, magic and lose events into AudioManager calls. Bind registers one handler per
 * event type through EM.StartListening. Each handler either plays a literal clip name or resolves
 * a sound id from one of three settings assets taken from SGContainer: the flat AudioEventSettings
 * table, AudioEventObjectSettings matched against object ids, or AudioEventMagicSettings matched
 * against magic ids. Lookups run inside the lambdas, so every firing reads the settings again, and
 * a failed lookup logs and yields an empty name instead of throwing. Pause, focus, level unload
 * and the win dialog go through helpers that stop, pause or resume audio in a fixed order.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using ElveTro.Gameplay.ObjectSystem;
using ElveTro.Common.Profile;
using ElveTro.Common.Times;
using System.Linq;
using Newtonsoft.Json.Linq;
using ElveTro.Common.Bindings;
using ElveTro.Gameplay.MagicSystem;
using ElveTro.Common.UI;
using ElveTro.Audio;
using ElveTro.Gameplay.LoseSystem;

/// <summary>
/// Биндинги событий для аудио
/// </summary>
public class AudioEventBindings : Binding
{
    #region Binding

    /// <summary>
    /// Handlers without a payload are wrapped as UnityAction and those with one as
    /// UnityAction&lt;object&gt;. Each casts the payload to the type its sender must supply: a
    /// string id, an ObjectControl, a MagicData or a boxed bool.
    /// </summary>
    public override void Bind()
    {
        // Fixed UI sounds: each key names an AudioEventSettings entry, so the clip can be swapped
        // in the asset without a code change.
        EM.StartListening(EventTypes.ButtonClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ButtonClickEvent"))));
        EM.StartListening(EventTypes.ButtonBackClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("BackButtonClickEvent"))));
        EM.StartListening(EventTypes.ButtonNextClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("NextButtonClickEvent"))));
        EM.StartListening(EventTypes.SwitchClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("SwitchButtonClickEvent"))));
        EM.StartListening(EventTypes.ButtonHover, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ButtonHoverEvent"))));
        EM.StartListening(EventTypes.ErrorClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ErrorButtonClickEvent"))));
        EM.StartListening(EventTypes.CloseClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("CloseButtonClickEvent"))));
        EM.StartListening(EventTypes.ClickNextDialogue, new UnityAction(() => AudioManager.PlaySound(GetSoundName("NextDialogueButtonClickEvent"))));

        // The lose event comes from LoseEventTypes rather than EventTypes but is resolved through
        // the same flat table.
        EM.StartListening(LoseEventTypes.Lose, new UnityAction(() => AudioManager.PlaySound(GetSoundName("LoseDialogEvent"))));
        EM.StartListening(EventTypes.PlayStarSound, new UnityAction(() => AudioManager.PlaySound(GetSoundName("WinDialogStarEvent"))));
        EM.StartListening(EventTypes.AchievementReceived, new UnityAction(() => AudioManager.PlaySound(GetSoundName("AchievementLevelPopupEvent"))));
        EM.StartListening(EventTypes.AchievementMenuPlaySound, new UnityAction(() => AudioManager.PlaySound(GetSoundName("AchievementMenuPopupEvent"))));
        // These two are triggered by OnOpenWinDialog below, after the other audio has been
        // stopped.
        EM.StartListening(EventTypes.OpenWinDialogMusic, new UnityAction(() => AudioManager.PlaySound(GetSoundName("WinDialogMusicEvent"))));
        EM.StartListening(EventTypes.OpenWinDialogFireworks, new UnityAction(() => AudioManager.PlaySound(GetSoundName("WinDialogFireworksEvent"))));

        EM.StartListening(EventTypes.CutsceneIconClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("CutsceneIconMapClickEvent"))));

        EM.StartListening(EventTypes.OnQuestCompleteSound, new UnityAction(() => AudioManager.PlaySound(GetSoundName("QuestCompleteEvent"))));
        EM.StartListening(EventTypes.OnTeleportEnter, new UnityAction(() => AudioManager.PlaySound(GetSoundName("TeleportEnterEvent"))));

        EM.StartListening(EventTypes.BaseSoundIndication, new UnityAction(() => AudioManager.PlaySound(GetSoundName("BaseIndicationEvent"))));
        EM.StartListening(EventTypes.PuzzleCollected, new UnityAction(() => AudioManager.PlaySound(GetSoundName("PuzzlePieceClickEvent"))));
        EM.StartListening(EventTypes.ComicsPieceCollected, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ComicsPieceClickEvent"))));

        EM.StartListening(EventTypes.ErrorObjectClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ErrorObjectClickEvent"))));
        EM.StartListening(EventTypes.ExchangeWithChoiceConfirm, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ExchangeWithChoiceObjectConfirmClickEvent"))));
        EM.StartListening(EventTypes.ConfirmRadialClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("RadialUpgradeObjectConfirmClickEvent"))));

        EM.StartListening(EventTypes.UpgradeRadialClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("RadialUpgradeObjectUpgradeClickEvent"))));
        EM.StartListening(EventTypes.UpgradeClick, new UnityAction(() => AudioManager.PlaySound(GetSoundName("UpgradeObjectClickEvent"))));
        EM.StartListening(EventTypes.ExchangeWithChoiceRechargeDone, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ExchangeWithChoiceObjectRechargeEvent"))));
        EM.StartListening(EventTypes.ExchangeWithChoiceUpgrade, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ExchangeWithChoiceObjectUpgradeClickEvent"))));
        EM.StartListening(EventTypes.UpgradeOnActionApprovedSound, new UnityAction(() => AudioManager.PlaySound(GetSoundName("UpgradeActionApprovedEvent"))));
        EM.StartListening(EventTypes.UpgradeOnEndUsingBuilding, new UnityAction(() => AudioManager.PlaySound(GetSoundName("UpgradeEndUsingEvent"))));

        EM.StartListening(EventTypes.ConstructionEndUsingSound, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ConstructionEndUsingEvent"))));
        EM.StartListening(EventTypes.ConstructionDestroyConfirmSound, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ConstructionDestroyConfirmClickEvent"))));

        // Object-specific sounds: the payload is cast to string and used as the object id for
        // substring matching. Any other payload type throws InvalidCastException in the handler,
        // outside the lookup's try block.
        EM.StartListening(EventTypes.OnStartUsingSound, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("InteractableObjectStartUsingEvent", (string)data))));
        EM.StartListening(EventTypes.OnEndUsingSound, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("InteractableObjectEndUsingEvent", (string)data))));
        EM.StartListening(EventTypes.GenerateObjectDone, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("GenerateObjectEvent", (string)data))));
        EM.StartListening(EventTypes.OnActionApprovedSound, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("InteractableObjectApprovedActionEvent", (string)data))));
        EM.StartListening(EventTypes.ExchangeProcessingDone, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("ExchangeProcessingDoneEvent", (string)data))));
        // The magic end sound matches the payload against magic id substrings in
        // AudioEventMagicSettings instead of object ids.
        EM.StartListening(EventTypes.OnEndUsingSoundMagic, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetMagicSoundName("InteractableObjectEndUsingMagicEvent", (string)data))));


        // Literal clip names bypass the settings assets entirely.
        EM.StartListening(EventTypes.OnStartUsingSoundMainObject, new UnityAction(() => AudioManager.PlaySound("main_object")));
        EM.StartListening(EventTypes.ObjectChosen, new UnityAction(() => AudioManager.PlaySound("object_chosen")));
        EM.StartListening(EventTypes.OnActionApprovedSoundResourceType, new UnityAction<System.Object>((data) =>
        {
        }));
        EM.StartListening(EventTypes.OnBeforeProcessTimeoutUpgrade, new UnityAction<System.Object>((data) =>
        {
            // The before, start and stop events carry the ObjectControl itself and read its
            // objectId, while the after-process event carries a plain string id.
            ObjectControl objectControl = (ObjectControl)data;
            AudioManager.PlaySound(GetSoundName("TimeoutUpgradeBeforeProcessEvent", objectControl.objectId));
        }));
        EM.StartListening(EventTypes.OnAfterProcessTimeoutUpgrade, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("TimeoutUpgradeAfterProcessEvent", (string)data))));
        EM.StartListening(EventTypes.OnStartProcessTimeoutUpgrade, new UnityAction<System.Object>((data) =>
        {
            ObjectControl objectControl = (ObjectControl)data;
            AudioManager.PlaySpecialSoundWithObject(objectControl, GetSoundName("TimeoutUpgradeStartProcessEvent", objectControl.objectId), true);
        }));
        EM.StartListening(EventTypes.OnStopProcessTimeoutUpgrade, new UnityAction<System.Object>((data) =>
        {
            ObjectControl objectControl = (ObjectControl)data;
            // The stop handler resolves the same event key and object id as the start handler, so
            // it asks AudioManager to stop exactly the name that was started for this object.
            AudioManager.StopSpecialSoundWithObject(objectControl, GetSoundName("TimeoutUpgradeStartProcessEvent", objectControl.objectId));
        }));

        EM.StartListening(MagicEventTypes.StartUsing, new UnityAction<System.Object>((data) => AudioManager.PlaySound("magic_using")));
        EM.StartListening(MagicEventTypes.StartWarning, new UnityAction(() => AudioManager.PlaySound("magic_warning")));
        EM.StartListening(MagicEventTypes.StartRenewal, new UnityAction<System.Object>((data) => AudioManager.PlaySound("magic_renewal")));
        EM.StartListening(MagicEventTypes.EndUsing, new UnityAction<System.Object>((t) =>
        {
            // The ending clip plays only when Time is non-zero, so an end with Time 0 is silent.
            if (((MagicData)t).Time != 0) AudioManager.PlaySound("magic_ending");
        }));


        // Every level start switches ambience to "Ambient"; PlayAmbience events can name another
        // clip.
        EM.StartListening(EventTypes.StartLevel, new UnityAction(() => AudioManager.PlayAmbience("Ambient")));
        EM.StartListening(EventTypes.PlayAmbience, new UnityAction<System.Object>((data) => AudioManager.PlayAmbience((string)data)));

        // Audio triggers pass the sound name itself as payload. The Loop variant passes true and
        // the NoLoop variant passes false to PlaySpecialSound.
        EM.StartListening(EventTypes.AudioTriggerPlaySound, new UnityAction<System.Object>((data) => AudioManager.PlaySound((string)data)));
        EM.StartListening(EventTypes.AudioTriggerPlaySpecialSoundLoop, new UnityAction<System.Object>((data) => AudioManager.PlaySpecialSound((string)data, true)));
        EM.StartListening(EventTypes.AudioTriggerPlaySpecialSoundNoLoop, new UnityAction<System.Object>((data) => AudioManager.PlaySpecialSound((string)data, false)));

        // StopAmbience gets true only when the ambient source is playing and its current name
        // equals the clip name for "Ambient_2". When nothing is playing, the ternary yields false
        // without comparing names.
        EM.StartListening(EventTypes.StopMenuAmbience, new UnityAction(() => AudioManager.StopAmbience(AudioManager.IsAmbientSourcePlaying() ? AudioManager.GetAmbienceName() == AudioManager.GetClipName("Ambient_2") : false)));

        // The win-dialog payload is ignored.
        EM.StartListening(EventTypes.OpenWinDialog, new UnityAction<System.Object>((data) => OnOpenWinDialog()));

        EM.StartListening(EventTypes.LevelUnloaded, new UnityAction(() => OnLevelUnloaded()));

        // Pause and resume carry a bool as object data; the PauseSounds/UnPauseSounds pair leaves
        // the music untouched.
        EM.StartListening(EventTypes.AppFocusOff, new UnityAction(() => OnPause(true)));
        EM.StartListening(EventTypes.AppFocusOn, new UnityAction(() => OnPause(false)));
        // Regaining focus for music only unmutes and resumes the music, leaving sounds and
        // ambience as they are.
        EM.StartListening(EventTypes.AppFocusOnMusic, new UnityAction(() => ResumeMusic()));
        EM.StartListening(EventTypes.PauseSounds, new UnityAction(() => OnPause(true, false)));
        EM.StartListening(EventTypes.UnPauseSounds, new UnityAction(() => OnPause(false, false)));

        EM.StartListening(EventTypes.AudioTriggerStopSpecialSoundLoop, new UnityAction<System.Object>((data) => AudioManager.StopSpecialSound((string)data)));
        EM.StartListening(EventTypes.PauseSpecialSounds, new UnityAction(() => AudioManager.PauseSpecialSounds()));
        // StopSound receives the ObjectControl payload rather than a sound name.
        EM.StartListening(EventTypes.StopSound, new UnityAction<System.Object>((data) => AudioManager.StopSound((ObjectControl)data)));
        // The argument is whether the ambient source is playing at this moment.
        EM.StartListening(EventTypes.StopAmbience, new UnityAction(() => AudioManager.StopAmbience(AudioManager.IsAmbientSourcePlaying())));
    }

    #endregion Binding
    /// <summary>
    /// First magic case whose id appears as a substring of magicId wins. If none matches, it falls
    /// back to defaultSoundId unless disableDefault is set. An unknown event makes audioEvent null,
    /// and the loop throws into the catch, which returns "".
    /// </summary>
    private static string GetMagicSoundName(string eventName, string magicId)
    {
        try
        {
            // FirstOrDefault takes the first entry with this eventId, so later duplicates are
            // ignored.
            var audioEvent = SGContainer.Get<AudioEventMagicSettings>().events.FirstOrDefault(e => e.eventId == eventName);
            var matched = false;
            foreach (var objCase in audioEvent.magicCases)
            {
                foreach (var soundObjCase in objCase.magicIds)
                {
                    // For example, magicId "fire_wave_2" against magicIds ["wave"] returns that
                    // case's soundId. An empty entry matches any id, and a null magicId throws
                    // into the catch.
                    matched = magicId.Contains(soundObjCase);
                    if (matched)
                    {
                        return objCase.soundId;
                    }
                }
            }

            if (!matched)
            {
                if (!audioEvent.disableDefault)
                {
                    // Falling back to the default is logged as information, not as an error.
                    Debug.Log($"Для объекта {magicId} и события {eventName} используется стандартный звук.");
                    return audioEvent.defaultSoundId;
                }
                else return "";
            }
            Debug.LogError($"Не удалось найти звук для события {eventName} и магии {magicId}!");
            return "";
        }
        catch (Exception e)
        {
            Debug.LogError($"Не удалось найти звук для события {eventName} и магии {magicId}! {e.Message}");
            return "";
        }
    }
    private static string GetSoundName(string eventName)
    {
        try
        {
            // A missing event makes FirstOrDefault return null. Reading soundId then throws
            // NullReferenceException, which the catch turns into a logged error and an empty name.
            return SGContainer.Get<AudioEventSettings>().events.FirstOrDefault(x => x.eventId == eventName).soundId;
        }
        catch (Exception e)
        {
            Debug.LogError($"Не удалось найти звук для события {eventName}! {e.Message}");
            return "";
        }
    }
    private static string GetSoundName(string eventName, string objectId)
    {
        try
        {
            var audioEvent = SGContainer.Get<AudioEventObjectSettings>().events.FirstOrDefault(e => e.eventId == eventName);
            var matched = false;
            // First pass: a case wins as soon as any one of its objectIds is a substring of
            // objectId. For example, "factory_wood_lvl2" matches ["wood"]. Earlier cases take
            // priority.
            foreach (var objCase in audioEvent.soundIdForObjectIdsWithOneSubstring)
            {
                foreach (var soundObjCase in objCase.objectIds)
                {
                    matched = objectId.Contains(soundObjCase);
                    if (matched) return objCase.soundId;
                }
            }
            // Second pass, reached only without a first-pass match: every substring must occur.
            // ["factory","lvl2"] matches "factory_wood_lvl2" but not "factory_wood_lvl1", and an
            // empty list matches any id because All is true on no elements.
            foreach (var specCase in audioEvent.soundIdForOneObjectIdWithAllSubstrings)
            {
                matched = specCase.objectSubstrings.All(y => objectId.Contains(y));
                if (matched) return specCase.soundId;
            }

            if (!matched)
            {
                // With no match the default is returned without a log, unless disableDefault is
                // set, which yields an empty name.
                if (!audioEvent.disableDefault)
                {
                    return audioEvent.defaultSoundId;
                }
                else return "";
            }
            Debug.LogError($"Не удалось найти звук для события {eventName} и объекта {objectId}!");
            return "";
        }
        catch (Exception e)
        {
            // A missing event leaves audioEvent null, so the first loop throws
            // NullReferenceException and lands here. A null objectId fails the same way.
            Debug.LogError($"Не удалось найти звук для события {eventName} и объекта {objectId}! {e.Message}");
            return "";
        }
    }
    /// <summary>
    /// Clears music, ordinary sounds and special sounds first. It then triggers the two event types
    /// that Bind maps to the win music and fireworks sounds, so those start after the clear-out.
    /// </summary>
    private static void OnOpenWinDialog()
    {
        AudioManager.StopMusic();
        AudioManager.StopSounds();
        AudioManager.StopSpecialSounds();
        EM.Trigger(EventTypes.OpenWinDialogMusic);
        EM.Trigger(EventTypes.OpenWinDialogFireworks);
    }
    private static void OnLevelUnloaded()
    {
        AudioManager.StopAmbience();
        AudioManager.StopSpecialSounds();
        // Ordinary sounds stop 0.2 s later through a timed global action, while ambience and
        // special sounds stop at once.
        TimeManager.PutTimeGlobalAction(0.2f, () => AudioManager.StopSounds());
    }
    /// <summary>
    /// data must be a boxed bool: true pauses and false resumes. Pausing goes special sounds,
    /// music, ambience, ordinary sounds; resuming brings the music back first. Each direction ends
    /// by triggering PauseMusicDelay or UnpauseMusicDelay.
    /// </summary>
    private static void OnPause(object data, bool pauseMusic = true)
    {
        if ((bool)data)
        {
            AudioManager.PauseSpecialSounds();
            if (pauseMusic)
            {
                // Music is muted as well as paused, and the resume path unmutes it before
                // resuming.
                AudioManager.MuteMusic(true);
                AudioManager.PauseMusic();
            }
            AudioManager.PauseAmbience();
            AudioManager.PauseSounds();
            EM.Trigger(EventTypes.PauseMusicDelay);
        }
        else
        {
            if (pauseMusic)
            {
                AudioManager.MuteMusic(false);
                AudioManager.ResumeMusic();
            }
            AudioManager.ResumeSpecialSounds();
            AudioManager.ResumeAmbience();
            AudioManager.UnPauseSounds();
            EM.Trigger(EventTypes.UnpauseMusicDelay);
        }
    }
    private static void ResumeMusic()
    {
        AudioManager.MuteMusic(false);
        AudioManager.ResumeMusic();
    }
}
