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

/// <summary>
/// Биндинги событий для аудио
/// </summary>
public class AudioEventBindings : Binding
{
    #region Binding

    /// <summary>
    /// Subscribes every audio reaction to its numeric event. Sound names are read from settings on
    /// each event, not cached, so edits to the settings assets take effect without re-binding.
    /// </summary>
    public override void Bind()
    {
        EM.StartListening(4097, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ButtonClickEvent"))));
        EM.StartListening(4098, new UnityAction(() => AudioManager.PlaySound(GetSoundName("BackButtonClickEvent"))));
        EM.StartListening(4134, new UnityAction(() => AudioManager.PlaySound(GetSoundName("NextButtonClickEvent"))));
        EM.StartListening(4104, new UnityAction(() => AudioManager.PlaySound(GetSoundName("SwitchButtonClickEvent"))));
        EM.StartListening(4148, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ButtonHoverEvent"))));
        EM.StartListening(4100, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ErrorButtonClickEvent"))));
        EM.StartListening(4102, new UnityAction(() => AudioManager.PlaySound(GetSoundName("CloseButtonClickEvent"))));
        EM.StartListening(4165, new UnityAction(() => AudioManager.PlaySound(GetSoundName("NextDialogueButtonClickEvent"))));

        EM.StartListening(12289, new UnityAction(() => AudioManager.PlaySound(GetSoundName("LoseDialogEvent"))));
        EM.StartListening(4147, new UnityAction(() => AudioManager.PlaySound(GetSoundName("WinDialogStarEvent"))));
        EM.StartListening(94217, new UnityAction(() => AudioManager.PlaySound(GetSoundName("AchievementLevelPopupEvent"))));
        EM.StartListening(4166, new UnityAction(() => AudioManager.PlaySound(GetSoundName("AchievementMenuPopupEvent"))));
        EM.StartListening(4197, new UnityAction(() => AudioManager.PlaySound(GetSoundName("WinDialogMusicEvent"))));
        EM.StartListening(4198, new UnityAction(() => AudioManager.PlaySound(GetSoundName("WinDialogFireworksEvent"))));

        EM.StartListening(4103, new UnityAction(() => AudioManager.PlaySound(GetSoundName("CutsceneIconMapClickEvent"))));

        EM.StartListening(4194, new UnityAction(() => AudioManager.PlaySound(GetSoundName("QuestCompleteEvent"))));
        EM.StartListening(4135, new UnityAction(() => AudioManager.PlaySound(GetSoundName("TeleportEnterEvent"))));

        EM.StartListening(4149, new UnityAction(() => AudioManager.PlaySound(GetSoundName("BaseIndicationEvent"))));
        EM.StartListening(94211, new UnityAction(() => AudioManager.PlaySound(GetSoundName("PuzzlePieceClickEvent"))));
        EM.StartListening(94210, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ComicsPieceClickEvent"))));

        EM.StartListening(4167, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ErrorObjectClickEvent"))));
        EM.StartListening(4177, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ExchangeWithChoiceObjectConfirmClickEvent"))));
        EM.StartListening(4101, new UnityAction(() => AudioManager.PlaySound(GetSoundName("RadialUpgradeObjectConfirmClickEvent"))));

        EM.StartListening(4105, new UnityAction(() => AudioManager.PlaySound(GetSoundName("RadialUpgradeObjectUpgradeClickEvent"))));
        EM.StartListening(4099, new UnityAction(() => AudioManager.PlaySound(GetSoundName("UpgradeObjectClickEvent"))));
        EM.StartListening(4178, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ExchangeWithChoiceObjectRechargeEvent"))));
        EM.StartListening(4179, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ExchangeWithChoiceObjectUpgradeClickEvent"))));
        EM.StartListening(4195, new UnityAction(() => AudioManager.PlaySound(GetSoundName("UpgradeActionApprovedEvent"))));
        EM.StartListening(4196, new UnityAction(() => AudioManager.PlaySound(GetSoundName("UpgradeEndUsingEvent"))));

        EM.StartListening(4168, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ConstructionEndUsingEvent"))));
        EM.StartListening(4169, new UnityAction(() => AudioManager.PlaySound(GetSoundName("ConstructionDestroyConfirmClickEvent"))));

        // These handlers cast the payload to string, so the sender must pass an object id; any
        // other payload type throws inside the handler instead of reaching the lookup's catch.
        EM.StartListening(4183, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("InteractableObjectStartUsingEvent", (string)data))));
        EM.StartListening(4185, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("InteractableObjectEndUsingEvent", (string)data))));
        EM.StartListening(4180, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("GenerateObjectEvent", (string)data))));
        EM.StartListening(4182, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("InteractableObjectApprovedActionEvent", (string)data))));
        EM.StartListening(4176, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("ExchangeProcessingDoneEvent", (string)data))));
        // Uses the magic settings, where the payload is matched against magic ids rather than
        // object ids.
        EM.StartListening(4192, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetMagicSoundName("InteractableObjectEndUsingMagicEvent", (string)data))));


        EM.StartListening(66936, new UnityAction(() => AudioManager.PlaySound("main_object")));
        EM.StartListening(4112, new UnityAction(() => AudioManager.PlaySound("object_chosen")));
        // Subscribed with an empty body, so this event plays nothing.
        EM.StartListening(4181, new UnityAction<System.Object>((data) =>
        {
        }));
        // Here the payload is the ObjectControl itself, and its objectId drives the lookup.
        EM.StartListening(4200, new UnityAction<System.Object>((data) =>
        {
            ObjectControl trueObj = (ObjectControl)data;
            AudioManager.PlaySound(GetSoundName("TimeoutUpgradeBeforeProcessEvent", trueObj.objectId));
        }));
        EM.StartListening(4201, new UnityAction<System.Object>((data) => AudioManager.PlaySound(GetSoundName("TimeoutUpgradeAfterProcessEvent", (string)data))));
        EM.StartListening(4208, new UnityAction<System.Object>((data) =>
        {
            ObjectControl trueObject = (ObjectControl)data;
            // The sound is tied to the object, and the stop handler below must resolve the same
            // sound name to stop it.
            AudioManager.PlaySpecialSoundWithObject(trueObject, GetSoundName("TimeoutUpgradeStartProcessEvent", trueObject.objectId), true);
        }));
        EM.StartListening(4209, new UnityAction<System.Object>((data) =>
        {
            ObjectControl trueObject = (ObjectControl)data;
            AudioManager.StopSpecialSoundWithObject(trueObject, GetSoundName("TimeoutUpgradeStartProcessEvent", trueObject.objectId));
        }));

        EM.StartListening(36867, new UnityAction<System.Object>((data) => AudioManager.PlaySound("magic_using")));
        EM.StartListening(36870, new UnityAction(() => AudioManager.PlaySound("magic_warning")));
        EM.StartListening(36869, new UnityAction<System.Object>((data) => AudioManager.PlaySound("magic_renewal")));
        EM.StartListening(36868, new UnityAction<System.Object>((t) =>
        {
            // A spell ending with Time equal to 0 plays no ending sound.
            if (((MagicData)t).Time != 0) AudioManager.PlaySound("magic_ending");
        }));


        EM.StartListening(12290, new UnityAction(() => AudioManager.PlayAmbience("Ambient")));
        EM.StartListening(4162, new UnityAction<System.Object>((data) => AudioManager.PlayAmbience((string)data)));

        EM.StartListening(4152, new UnityAction<System.Object>((data) => AudioManager.PlaySound((string)data)));
        EM.StartListening(4153, new UnityAction<System.Object>((data) => AudioManager.PlaySpecialSound((string)data, true)));
        EM.StartListening(4160, new UnityAction<System.Object>((data) => AudioManager.PlaySpecialSound((string)data, false)));

        // Passes true only while the ambient source is playing the clip named by "Ambient_2"; in
        // every other case it passes false.
        EM.StartListening(4146, new UnityAction(() => AudioManager.StopAmbience(AudioManager.IsAmbientSourcePlaying() ? AudioManager.GetAmbienceName() == AudioManager.GetClipName("Ambient_2") : false)));

        EM.StartListening(12294, new UnityAction<System.Object>((data) => OnOpenWinDialog()));

        EM.StartListening(12292, new UnityAction(() => OnLevelUnloaded()));

        // Pause and resume carry a bool as object data; the 4212/4213 pair leaves the music
        // untouched.
        EM.StartListening(73734, new UnityAction(() => OnPause(true)));
        EM.StartListening(73735, new UnityAction(() => OnPause(false)));
        EM.StartListening(4215, new UnityAction(() => ResumeMusic()));
        EM.StartListening(4212, new UnityAction(() => OnPause(true, false)));
        EM.StartListening(4213, new UnityAction(() => OnPause(false, false)));

        EM.StartListening(4161, new UnityAction<System.Object>((data) => AudioManager.StopSpecialSound((string)data)));
        EM.StartListening(4164, new UnityAction(() => AudioManager.PauseSpecialSounds()));
        EM.StartListening(4193, new UnityAction<System.Object>((data) => AudioManager.StopSound((ObjectControl)data)));
        EM.StartListening(4163, new UnityAction(() => AudioManager.StopAmbience(AudioManager.IsAmbientSourcePlaying())));
    }

    #endregion Binding
    /// <summary>
    /// First magic case whose id appears as a substring of magicId wins. If none matches, it falls
    /// back to defaultSoundId unless disableDefault is set. An unknown event makes x null, and the
    /// loop throws into the catch, which returns "".
    /// </summary>
    private static string GetMagicSoundName(string eventName, string magicId)
    {
        try
        {
            var x = SGContainer.Get<AudioEventMagicSettings>().events.FirstOrDefault(e => e.eventId == eventName);
            var valueToReturn = false;
            foreach (var objCase in x.magicCases)
            {
                foreach (var soundObjCase in objCase.magicIds)
                {
                    // Substring test, not equality: the case id "fire" also matches the magic id
                    // "fire_big".
                    valueToReturn = magicId.Contains(soundObjCase);
                    if (valueToReturn)
                    {
                        return objCase.soundId;
                    }
                }
            }

            // At this point no case has returned, so this branch is always taken and the error log
            // after it is never reached.
            if (!valueToReturn)
            {
                if (!x.disableDefault)
                {
                    Debug.Log($"Для объекта {magicId} и события {eventName} используется стандартный звук.");
                    return x.defaultSoundId;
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
    /// <summary>
    /// An event missing from the settings gives null, and reading soundId throws; the catch logs
    /// the error and returns "". The entry's disable flag is not read here.
    /// </summary>
    private static string GetSoundName(string eventName)
    {
        try
        {
            var valueToReturn = SGContainer.Get<AudioEventSettings>().events.FirstOrDefault(x => x.eventId == eventName);
            return valueToReturn.soundId;
        }
        catch (Exception e)
        {
            Debug.LogError($"Не удалось найти звук для события {eventName}! {e.Message}");
            return "";
        }
    }
    /// <summary>
    /// Checks "any one substring" cases first, then the cases where all substrings must be present,
    /// so a one-substring match takes priority. For example, id "tree_apple_big" matches the case
    /// ["apple"] before the case ["tree","big"].
    /// </summary>
    private static string GetSoundName(string eventName, string objectId)
    {
        try
        {
            var x = SGContainer.Get<AudioEventObjectSettings>().events.FirstOrDefault(e => e.eventId == eventName);
            var valueToReturn = false;
            foreach (var objCase in x.soundIdForObjectIdsWithOneSubstring)
            {
                foreach (var soundObjCase in objCase.objectIds)
                {
                    valueToReturn = objectId.Contains(soundObjCase);
                    if (valueToReturn) return objCase.soundId;
                }
            }
            foreach (var specCase in x.soundIdForOneObjectIdWithAllSubstrings)
            {
                // A case with an empty substring list matches every id, because All on an empty
                // list is true.
                valueToReturn = specCase.objectSubstrings.All(y => objectId.Contains(y));
                if (valueToReturn) return specCase.soundId;
            }

            if (!valueToReturn)
            {
                if (!x.disableDefault)
                {
                    return x.defaultSoundId;
                }
                else return "";
            }
            Debug.LogError($"Не удалось найти звук для события {eventName} и объекта {objectId}!");
            return "";
        }
        catch (Exception e)
        {
            Debug.LogError($"Не удалось найти звук для события {eventName} и объекта {objectId}! {e.Message}");
            return "";
        }
    }
    /// <summary>
    /// Clears all running audio before raising the win music and fireworks events, so those two
    /// sounds play alone.
    /// </summary>
    private static void OnOpenWinDialog()
    {
        AudioManager.StopMusic();
        AudioManager.StopSounds();
        AudioManager.StopSpecialSounds();
        EM.Trigger(4197);
        EM.Trigger(4198);
    }
    private static void OnLevelUnloaded()
    {
        AudioManager.StopAmbience();
        AudioManager.StopSpecialSounds();
        // Normal sounds are stopped 0.2 s later, which lets sounds triggered during unload still
        // start and then be cut.
        TimeManager.PutTimeGlobalAction(0.2f, () => AudioManager.StopSounds());
    }
    /// <summary>
    /// The data argument is unboxed to bool; true pauses and false resumes. When pauseMusic is
    /// false, the music keeps playing.
    /// </summary>
    private static void OnPause(object data, bool pauseMusic = true)
    {
        if ((bool)data)
        {
            AudioManager.PauseSpecialSounds();
            if (pauseMusic)
            {
                AudioManager.MuteMusic(true);
                AudioManager.PauseMusic();
            }
            AudioManager.PauseAmbience();
            AudioManager.PauseSounds();
            // Raised after all channels are paused, so listeners see the audio already paused.
            EM.Trigger(4137);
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
            EM.Trigger(4144);
        }
    }
    /// <summary>
    /// Resumes only the music; other channels stay paused.
    /// </summary>
    private static void ResumeMusic()
    {
        AudioManager.MuteMusic(false);
        AudioManager.ResumeMusic();
    }
}
