/*
 * Scene singleton that remembers whether a diary page should open on the map after a level, and
 * opens diary pages through DiaryDialog. On each level result it looks for a page keyed by the
 * current level key plus "_Map" and stores that key. StartMapDiary later shows the stored page
 * once and clears it, or only runs the close callback. Level unload and CloseOnMap close the
 * dialog if it is open. Every failure path in ShowPage logs an error and still calls onClose.
 */
using System;
using System.Linq;
using UnityEngine;
using SYROVIO.DiarySystem;
using ElveTro.Common;
using ElveTro.Common.Generic;
using ElveTro.Common.UI;
using ElveTro.Dialogues;
using ElveTro.Gameplay.LevelResultSystem;

public class DiarySystem : SingleObjectInScene<DiarySystem>
{
    private string mapDiaryId;

    protected override void OnAwake()
    {
        EM.StartListening(EventTypes.LevelUnloaded, OnLevelUnloaded);

        EM.StartListening(LevelResultEventTypes.LevelResult, OnLevelResult);

    }

    private void OnLevelResult(object data)
    {
        // Cleared first so that a level without a map page leaves no key from an earlier level.
        mapDiaryId = "";

        var settings = SGContainer.Get<DiarySettings>();

        var levelKey = LoadManager.CurrentLevel;

        // For example, level key L1 matches a page whose levelKey is L1_Map. That full key is
        // stored and later passed to ShowPage.
        var diaryPage = settings.Pages.Find(x => x.levelKey == levelKey + "_Map");
        if(diaryPage != null)
        {
            mapDiaryId =  diaryPage.levelKey;
        }
    }

    public void CloseOnMap()
    {
        var uiControl = UIManager.GetController<DiaryDialog>();
        if (uiControl == null)
        {
            Debug.LogError("Не найден Diary UIControl!");
            return;
        }

        if (uiControl.gameObject.activeSelf)
        {
            uiControl.Close();
        }
    }

    public void OnLevelUnloaded()
    {
        var uiControl = UIManager.GetController<DiaryDialog>();
        if (uiControl == null)
        {
            Debug.LogError("Не найден Diary UIControl!");
            return;
        }

        if (uiControl.gameObject.activeSelf)
        {
            uiControl.Close();
        }
    }

    /// <summary>
    /// Показать дневник с определенной страницей
    /// </summary>
    public static void StartMapDiary(Action onClose)
    {
        // With no instance or no pending page, only onClose runs. Otherwise the page is shown and
        // the key cleared, so it opens once per level result.
        if (SingleObjectInScene<DiarySystem>.instance!=null)
        {
            if (!string.IsNullOrEmpty(SingleObjectInScene<DiarySystem>.instance.mapDiaryId))
            {
                ShowPage(instance.mapDiaryId, onClose);
                instance.mapDiaryId="";
            }
            else
            {
                onClose?.Invoke();
            }
        } 
        else
        {
            onClose?.Invoke();
        }
    }
    public static void ShowPage(Action onClose)
    {
        // Uses the current level key as is, without the "_Map" suffix.
        ShowPage(LoadManager.CurrentLevel, onClose);
    }
    public static void ShowPage(string key, Action onClose)
    {
        // Takes the first page with an exact key match; any later duplicates are ignored.
        var diaryPage = SGContainer.Get<DiarySettings>().Pages.FirstOrDefault(x => x.levelKey == key);

        if (diaryPage == null)
        {
            Debug.LogError("Страница дневника не найдена в DiarySettings.");
            onClose?.Invoke();
            return;
        }

        var uiControl = UIManager.GetController<DiaryDialog>();
        if (uiControl == null)
        {
            Debug.LogError("Не найден Diary UIControl!");
            onClose?.Invoke();
            return;
        }

        uiControl.Show(diaryPage, onClose);
    }
}
