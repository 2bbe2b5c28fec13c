/*
 * Plays dialogue blocks from DialogueSettings through the DialogueUIController, one node per Next
 * call. ShowDialog looks up and checks the block, starts the UI, shows a miniature of the second
 * node's speaker and then the first node; Next advances until the nodes run out and then closes.
 * Close runs the stored onClose callback. On a level result the manager records the map dialogue
 * block for the finished level in static state, and StartMapDialog later plays it once. When
 * dialogs are disabled in the common settings, or no map dialogue is pending, the callback runs at
 * once instead.
 */
using System;
using System.Linq;
using UnityEngine;
using ElveTro.Base.Profile;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;

namespace ElveTro.Dialogues
{
    public class DialogueManager : MonoBehaviour, IManager, IObject
    {
        public string ObjectId => "DialogueManager";

        /// <summary>
        /// Index of the next node to show; it is reset to 0 on Close.
        /// </summary>
        private int currentNodeIndex = 0;
        private DialogueBlock currentBlock = null;
        private DialogueUIController controller;
        private DialogueSettings dialogueSettings = null;
        bool isFirstStart = true;
        Action onClose = null;
        /// <summary>
        /// True from ShowDialog until Close, so Close's cleanup and callback run once per dialog.
        /// </summary>
        bool isEnable = false;

        // Static: set by the level scene's manager, read by the map scene's one.
        private static string mapDialogId;

        private void Awake()
        {
            // Subscribes in Awake so the map block is recorded even when no dialog has been shown
            // yet.
            EM.StartListening(LevelResultEventTypes.LevelResult, OnLevelResult);
        }

        public void Skip()
        {
            Close();
        }

        public void Next()
        {
            // With three nodes, the first three calls show nodes 0, 1 and 2 and the fourth call
            // closes the dialog.
            if (currentBlock != null && currentNodeIndex < currentBlock.nodes.Count)
            {
                var currentNode = currentBlock.nodes[currentNodeIndex];
                // Speakers are matched by exact characterName; a missing one throws instead of
                // showing the node.
                var character = dialogueSettings.Characters.FirstOrDefault(x => x.characterName == currentNode.characterName);
                if (character == null)
                    throw new ApplicationException("Персонаж диалога " + currentNode.storyText + "не найден!");

                var storyText = Localization.Get(currentNode.storyText);
                controller.ShowNode(character.image, character.characterName, storyText);
                currentNodeIndex++;
            }
            else
            {
                Close();
            }
        }

        public void Close()
        {
            // Skip and Next past the end can both reach here; the guard keeps onClose from running
            // twice for one dialog.
            if (!isEnable)
                return;

            isEnable = false;
            controller.Close();
            currentBlock = null;
            currentNodeIndex = 0;
            if (onClose != null)
                onClose();
        }

        public void ShowDialog(string blockId, Action onClose)
        {
            var commonSettings =  ProfileManager.GetProfileData<CommonSettings>();
            if (commonSettings.disableDialogs)
            {
                // With dialogs disabled, only the callback runs; the current block, index and UI
                // are left unchanged.
                onClose?.Invoke();
                return;
            }
            isEnable = true;
            this.onClose = onClose;
            // Settings and controller are fetched on first use and then reused.
            if (dialogueSettings == null)
                dialogueSettings = SGContainer.Get<DialogueSettings>();

            if (controller == null)
                controller = UIManager.GetController<DialogueUIController>();

            currentBlock = dialogueSettings.Blocks.FirstOrDefault(x => x.id == blockId);

            if (currentBlock == null)
                throw new ApplicationException("Диалоговый блок " + blockId + " не найден!");
            // At least two nodes are required because node 1 is read below for the miniature.
            if (currentBlock.nodes.Count < 2)
                throw new ApplicationException("Диалоговый блок не может быть меньше двух реплик!");
            var nextNode = currentBlock.nodes[1];
            var nextCharacter = dialogueSettings.Characters.FirstOrDefault(x => x.characterName == nextNode.characterName);
            if (nextCharacter == null)
                throw new ApplicationException("Персонаж диалога " + nextNode.storyText + " не найден!");
            // The last two arguments are true unless the id contains "start" or "end":
            // "lvl1_start" passes false and true.
            controller.StartDialog(dialogueSettings.StartCharacterPosition, !blockId.Contains("start"), !blockId.Contains("end"));
            controller.ShowMiniature(nextCharacter.image, nextNode.characterName);
            // Shows node 0 at once, so the dialog opens with text rather than an empty panel.
            Next();
        }

        void OnLevelResult(object data)
        {
            // Reset first so a level with no map block leaves no stale dialog from an earlier
            // level.
            mapDialogId = "";
            if (dialogueSettings == null)
                dialogueSettings = SGContainer.Get<DialogueSettings>();
            var levelKey = LoadManager.CurrentLevel;
            // Takes the first map block whose levelKey equals the level just finished.
            var mapBlock = dialogueSettings.MapBlocks.Find(x => x.levelKey == levelKey);
            if(mapBlock != null)
            {
                mapDialogId = mapBlock.blockId;
            }
        }

        public void StartMapDialog(Action onClose)
        {
            if (!string.IsNullOrEmpty(mapDialogId))
            {
                ShowDialog(mapDialogId, onClose);
                // Cleared after starting, so each recorded map dialog plays only once.
                mapDialogId = "";
            }
            else
            {
                onClose();
            }
        }
    }
}
