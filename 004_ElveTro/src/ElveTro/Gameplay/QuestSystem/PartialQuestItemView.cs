/*
 * List item for quests counted in parts. When the part count fits within the check marks, one
 * check slot is shown per part and is filled as parts are done. When the count exceeds the checks,
 * the slots are hidden and a counter object is shown instead. In both cases partCountText shows
 * current/total, and the strikethrough or plain text follows the quest state the same way as in
 * the base item.
 */
using ElveTro.Extensions;
using ElveTro.Gameplay.ResourceSystem;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ElveTro.Gameplay.QuestSystem
{
public class PartialQuestItemView : QuestItemView
{
    [SerializeField] private TextMeshProUGUI partCountText;
    /// <summary>
    /// Part total from the last UpdateChecks call; slot visibility is redone only when the total
    /// changes.
    /// </summary>
    private int m_NumberOfParts;
    [SerializeField] private GameObject counterObject;

    private void Start()
    {
        EM.StartListening(QuestEventTypes.PartialQuestUpdate, data =>
        {
            UpdateTaskInfo(data as PartialQuest);
        });
    }

    public override void UpdateTaskInfo(Quest quest)
    {
        if (!isActiveAndEnabled)
        {
            return;
        }

        if (quest == null)
        {
            gameObject.SetActive(false);
            return;
        }

        PartialQuest partialQuest = (PartialQuest) quest;

        // Example: 5 parts with 3 checks switches to the counter, while 2 parts with 3 checks uses
        // the check slots.
        if (partialQuest.NumberOfParts > checkObjects.Length)
        {
            if (counterObject != null)
            {
                counterObject.SetActive(true);
            }

            for (int i = 0; i < checkObjects.Length; i++)
            {
                // The parent of each check is its slot and is what gets shown or hidden; the check
                // itself marks a finished part.
                checkObjects[i].transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < checkObjects.Length; i++)
            {
                if (i < partialQuest.NumberOfParts)
                {
                    checkObjects[i].transform.parent.gameObject.SetActive(true);
                }
            }

            if (counterObject != null)
            {
                counterObject.SetActive(false);
            }
        }

        if (quest.State == Quest.States.Complete)
        {
            questText.text = quest.ShortDescription.ToStrikethrough();
            gameObject.SetActive(true);

            // The first check is forced on only in check mode; in counter mode the slots stay
            // hidden.
            if (partialQuest.NumberOfParts <= checkObjects.Length)
            {
                checkObjects[0].SetActive(true);
            }
        }
        else if (quest.State == Quest.States.Active)
        {
            questText.text = quest.ShortDescription;
            gameObject.SetActive(true);
            checkObjects[0].SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }

        partCountText.text = $"{partialQuest.currentParts}/{partialQuest.NumberOfParts}";
        UpdateSize(quest.ShortDescription);

        if (partialQuest.NumberOfParts <= checkObjects.Length)
        {
            UpdateChecks(partialQuest);
        }
    }

    private void UpdateChecks(PartialQuest quest)
    {
        for (int i = 0; i < checkObjects.Length; i++)
        {
            // With 2 of 3 parts done, checks 0 and 1 are on and check 2 is off.
            checkObjects[i].SetActive(i < quest.currentParts);

            // Slots at or beyond NumberOfParts are hidden, but only when the total differs from
            // the one stored last time.
            if (m_NumberOfParts != quest.NumberOfParts)
            {
                checkObjects[i].transform.parent.gameObject.SetActive(i < quest.NumberOfParts);
            }
        }

        m_NumberOfParts = quest.NumberOfParts;
    }
}
}
