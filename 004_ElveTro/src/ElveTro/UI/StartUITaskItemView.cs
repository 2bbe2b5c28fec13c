/*
 * Fills one task row in the start window from a quest. A null quest hides the row, visibility
 * follows the quest state or its always-show flag, and counted quest types get their count
 * appended to the description.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Gameplay.QuestSystem;
using TMPro;

namespace ElveTro.UI
{
    public class StartUITaskItemView : MonoBehaviour
    {
        [SerializeField]
        Text questNameLabel;

        [SerializeField]
        TextMeshProUGUI questDescriptionLabel;

        [SerializeField]
        public Image taskIcon;

        string id;

        public void UpdateTaskInfo(Quest quest)
        {
            if (quest == null)
            {
                gameObject.SetActive(false);
                return;
            }

            id = quest.Id;
            if (quest.State == Quest.States.Active || quest.alwaysShowInStartWindow)
            {
                taskIcon.gameObject.SetActive(true);
                questDescriptionLabel.text = quest.ShortDescription;
                taskIcon.sprite = quest.Icon;
                // An icon without a sprite is hidden instead of showing an empty image.
                if (taskIcon.sprite == null)
                    taskIcon.gameObject.SetActive(false);
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }

            // Runs independently of the block above and rewrites the icon and, for counted types,
            // the description. For example, a CollectResourcesQuest with ShortDescription "Gather"
            // and ResourcesCount 5 shows "Gather: 5".
            if (quest.State != Quest.States.Inactive || quest.alwaysShowInStartWindow)
            {
                taskIcon.gameObject.SetActive(true);

                taskIcon.sprite = quest.Icon;
                if (taskIcon.sprite == null)
                    taskIcon.gameObject.SetActive(false);

                if (quest is CollectResourcesQuest)
                {
                    questDescriptionLabel.text = quest.ShortDescription + ": " + (quest as CollectResourcesQuest).ResourcesCount;
                }
                else if (quest is PartialQuest)
                {
                    questDescriptionLabel.text = quest.ShortDescription + ": " + (quest as PartialQuest).NumberOfParts;
                }
            }
        }
    }
}
