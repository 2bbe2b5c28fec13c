using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Level.Settings;
using ElveTro.Puzzle;
using static ElveTro.Common.UI.UIManager;

namespace ElveTro.UI
{    
    public class LevelItemUIController : MonoBehaviour, IUIController
    {
        public Color mouseEnterColor = Color.gray;
        [SerializeField] private string levelKey;
        [SerializeField] private List<LevelItemUIController> childs;        
        [SerializeField] private Sprite[] statusSprites;        
        [SerializeField] private SpriteRenderer background;
        [SerializeField] private GameObject levelRoadAndObjects;
        [SerializeField] private GameObject puzzleIconBackground;        
        [SerializeField] private GameObject puzzleIcon;
        [SerializeField] private bool disablePuzzleIconOnSE;
        [Header("Настройки двойных уровней")]
        [SerializeField] private bool doubleLevel;        
        [SerializeField] private GameObject puzzleIconBackground2;        
        [SerializeField] private GameObject puzzleIcon2;        
        [SerializeField] private bool blockIfMinimapVisible;
        private string tooltip;
        Vector3 mouseStartPos;
        

        public void Prepare(LevelItemData data)
        {
            
            if (data.puzzleSettings._levels.Contains(levelKey))
            {
                if (!doubleLevel)
                {
                    int idx = data.puzzleSettings._levels.IndexOf(levelKey);
                    if (data.puzzleProfileSetting.collectPieces.Contains(idx))
                    {
                        if (puzzleIconBackground != null && puzzleIcon != null)
                        {
                            puzzleIconBackground.gameObject.SetActive(true);
                            puzzleIcon.gameObject.SetActive(true);
                        }
                    }
                    else
                    {

                        if (puzzleIconBackground != null && puzzleIcon != null)
                        {
                            puzzleIconBackground.gameObject.SetActive(true);
                            puzzleIcon.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    int idx = data.puzzleSettings._levels.IndexOf(levelKey);
                    int idx2 = data.puzzleSettings._levels.LastIndexOf(levelKey);
                    if (data.puzzleProfileSetting.collectPieces.Contains(idx))
                    {
                        if (puzzleIconBackground != null && puzzleIcon != null)
                        {
                            puzzleIconBackground.gameObject.SetActive(true);
                            puzzleIcon.gameObject.SetActive(true);
                        }
                    }
                    else
                    {

                        if (puzzleIconBackground != null && puzzleIcon != null)
                        {
                            puzzleIconBackground.gameObject.SetActive(true);
                            puzzleIcon.gameObject.SetActive(false);
                        }
                    }

                    if (data.puzzleProfileSetting.collectPieces.Contains(idx2))
                    {
                        if (puzzleIconBackground2 != null && puzzleIcon2 != null)
                        {
                            puzzleIconBackground2.gameObject.SetActive(true);
                            puzzleIcon2.gameObject.SetActive(true);
                        }
                    }
                    else
                    {

                        if (puzzleIconBackground2 != null && puzzleIcon2 != null)
                        {
                            puzzleIconBackground2.gameObject.SetActive(true);
                            puzzleIcon2.gameObject.SetActive(false);
                        }
                    }
                }
            }
            else
            {
                if (!doubleLevel)
                {
                    if (puzzleIconBackground != null && puzzleIcon != null)
                    {
                        puzzleIconBackground.gameObject.SetActive(false);
                        puzzleIcon.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (puzzleIconBackground != null && puzzleIcon != null)
                    {
                        puzzleIconBackground.gameObject.SetActive(false);
                        puzzleIcon.gameObject.SetActive(false);
                    }
                    if (puzzleIconBackground2 != null && puzzleIcon2 != null)
                    {
                        puzzleIconBackground2.gameObject.SetActive(false);
                        puzzleIcon2.gameObject.SetActive(false);
                    }
                }
            }

            if (data.levelSettings.LevelDatas.FirstOrDefault(x => x.key == levelKey) == null)
            {
                gameObject.SetActive(false);
                if (levelRoadAndObjects != null)
                    levelRoadAndObjects.gameObject.SetActive(false);
                return;
            }
            else
                gameObject.SetActive(true);

            if (data.levelsStatistics.LevelResults.Any(x=>x.levelKey == levelKey))
            {                
                var result = data.levelsStatistics.GetLevelResult(levelKey);
                
                SetStatusImage(result.stars);
                if (childs != null)
                {
                    var l = childs.ToList();
                    if (levelKey == "LVL-50")
                    {
                        Camera.main.GetComponent<MapCameraController>().MoveTarget(this.transform.position, levelKey);
                    }
                    foreach (var child in l)
                    {
                        child.Prepare(data);
                    }
                }
                if (levelRoadAndObjects!=null)
                    levelRoadAndObjects.gameObject.SetActive(true);
            }
            else
            {
                Camera.main.GetComponent<MapCameraController>().MoveTarget(this.transform.position, levelKey);

                SetStatusImage(0);
                DisableAll();
                if (levelRoadAndObjects != null)
                    levelRoadAndObjects.gameObject.SetActive(false);
            }
        }

        public void DisableAll()
        {
            if (childs != null)
            {
                foreach (var child in childs)
                {                    
                    child.DisableAll();
                    if (child.levelRoadAndObjects != null)
                        child.levelRoadAndObjects.gameObject.SetActive(false);
                    child.gameObject.SetActive(false);
                }
            }
        }

        void SetStatusImage(int state)
        {
            background.sprite = statusSprites[state];
        }

        private void ChangeColor(Color color)
        {
            background.color = color;
        }

        private void OnMouseEnter()
        {
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (UIManager.IsUIDialogVisible) return;

            if (UIManager.IsBlockedOnMap) return;

            ChangeColor(mouseEnterColor);
        }

        private void OnMouseExit()
        {
            if (UIManager.IsUIDialogVisible) return;
            if (UIManager.IsBlockedOnMap) return;
            ChangeColor(Color.white);
        }

        private void OnMouseDown()
        {
#if !UNITY_WEBGL || UNITY_EDITOR            
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (UIManager.IsBlockedOnMap) return;

            mouseStartPos = Input.mousePosition;
            ChangeColor(Color.white);
        }

        private void OnMouseUpAsButton()
        {
#if !UNITY_WEBGL || UNITY_EDITOR
            if (UIManager.IsPointerOverUIObject())
                return;
#endif
            if (UIManager.IsBlockedOnMap) return;

            if (mouseStartPos == Input.mousePosition)
            {
                if (UIManager.IsUIDialogVisible) return;
                EM.Trigger(EventTypes.ButtonClick);
                var levelSettings = SGContainer.Get<LevelSettings>();
                var data = levelSettings.LevelDatas.Find(x => x.key == levelKey);
                if (data.image2 != null)
                {
                    UIManager.GetController<DoubleLevelItemStatisticUIController>().Show(levelKey);
                }
                else
                {
                    UIManager.GetController<LevelItemStatisticUIController>().Show(levelKey);
                }
            }
        }
    }
}
