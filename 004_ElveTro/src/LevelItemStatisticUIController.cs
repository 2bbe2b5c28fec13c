/*
 * Fills a level info dialog from the LevelSettings entry whose key matches the given id. It paints
 * a three-star rating from the player's saved result for that level. When Play is pressed, it
 * closes itself and loads the level whose id Show stored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Level.Settings;

public class LevelItemStatisticUIController : UIDialog, IUIController
{
    [SerializeField] private Image levelImage;
    [SerializeField] private Text nameLevelText;
    [SerializeField] private TextMeshProUGUI descrLevelText;
    [SerializeField] private Button playButton;
    [SerializeField] private ImageSpriteSwap[] stars;
    
    private RectTransform rectTr;
    private string currentLevelId;
    private Rect rect;
    
    public override string DialogId => "Level Info UI";

    
    public void Awake()
    {
        playButton.onClick.AddListener(Play);
        rectTr = GetComponent<RectTransform>();
        // Rect is a struct, so the 200-unit widening below changes only this stored copy, not the
        // RectTransform's actual size.
        rect = rectTr.rect;
        rect.width += 200;
        rect.height += 200;
    }
    
    public void Show(string levelId)
    {
        currentLevelId = levelId;
        var levelData = SGContainer.Get<LevelSettings>().LevelDatas.Find(x => x.key == levelId);
        nameLevelText.text = levelData.name;
        var description = levelData.description;
        descrLevelText.text = $"<line-indent=5%>{description}</line-indent>";
        levelImage.sprite = levelData.image;
        
        gameObject.SetActive(true);

        // A level with no saved result shows all three stars in state 0.
        var sr = ProfileManager.GetProfileData<LevelProfileData>().GetLevelResult(currentLevelId);
        if (sr != null)
        {
            
            //stars count painting
            int i = 0;
            // With sr.stars = 1, entry 0 swaps to 1 and entries 1 and 2 swap to 0. The stars array
            // needs three entries.
            for (; i < sr.stars; i++)
            {
                stars[i].Swap(1);
            }

            for (; i < 3; i++)
            {
                stars[i].Swap(0);
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                stars[i].Swap(0);
            }
        }
    }
    
    private void Play()
    {
        // The dialog is closed first, then the stored level id is loaded.
        Close();
        LoadManager.Load(currentLevelId);
    }
}
