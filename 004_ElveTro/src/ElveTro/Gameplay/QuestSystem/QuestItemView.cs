/*
 * Base quest list item. It shows the short description struck through, with the first check on,
 * when the quest is complete, and plain, with the check off, when the quest is active. It hides
 * itself for any other state or for a null quest. It also resizes to the text width and raises
 * pointer enter and exit events with the quest id. ShowQueueItem carries the quests to remove and
 * to add from a single list update.
 */
using System.Collections.Generic;
using ElveTro.Extensions;
using UnityEngine.EventSystems;
using ElveTro.Gameplay.ResourceSystem;
using ElveTro.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.Gameplay.QuestSystem
{
public class QuestItemView : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private float maxWidth = 200f;

    public Quest linkedQuest;
    [SerializeField] protected TextMeshProUGUI questText;
    [SerializeField] protected GameObject[] checkObjects;
    [SerializeField] private float marginX;

    protected Color defaultColor;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The current color is saved on enter so that exit can restore it after the black
        // highlight.
        defaultColor = questText.color;
        questText.color = Color.black;
        EM.Trigger(QuestEventTypes.QuestPointerEnter, linkedQuest.Id);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        questText.color = defaultColor;
        EM.Trigger(QuestEventTypes.QuestPointerExit, linkedQuest.Id);
    }

    public virtual void UpdateTaskInfo(Quest quest)
    {
        if (quest == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (quest.State == Quest.States.Complete)
        {
            questText.text = quest.ShortDescription.ToStrikethrough();
            gameObject.SetActive(true);
            // checkObjects must hold at least one element for both the complete and active
            // branches.
            checkObjects[0].SetActive(true);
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

        UpdateSize(quest.ShortDescription);
    }

    protected void UpdateSize(string questText)
    {
        Vector2 size = UITextSizeFilter.GetRectSizeByText(questText, this.questText.GetComponent<RectTransform>());
        float xSize = size.x;

        // Width is capped at maxWidth. Example: text 300 wide, with maxWidth 200 and marginX 10,
        // gives an item width of 100 + 10 = 110 and a text width of 200 + 10 = 210.
        if (xSize > maxWidth)
        {
            xSize = maxWidth;
        }

        RectTransform itemRect = GetComponent<RectTransform>();
        itemRect.sizeDelta = new Vector2((xSize * 0.5f) + marginX, itemRect.sizeDelta.y);
        this.questText.GetComponent<RectTransform>().sizeDelta = new Vector2(xSize + marginX, size.y);
    }
}

public class ShowQueueItem
{
    public List<Quest> toRemoveTasks = new List<Quest>();
    public List<Quest> toAddTasks = new List<Quest>();
}
}
