/*
 * Shows a level info dialog with two images, a name, an indented description and a three-star
 * rating from the saved level result. When Play is pressed, it closes the dialog and loads the
 * level. Show stores the level id, and Play later passes that id to LoadManager.Load. Show must
 * therefore run before Play.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.Profile;
using ElveTro.Common.UI;
using ElveTro.Gameplay.LevelResultSystem;
using ElveTro.Level.Settings;

public class DoubleLevelItemStatisticUIController : UIDialog, IUIController
{
	[SerializeField] private Image levelImage;
	[SerializeField] private Image levelImage2;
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
		levelImage2.sprite = levelData.image2;
		
		gameObject.SetActive(true);
		
		var sr = ProfileManager.GetProfileData<LevelProfileData>().GetLevelResult(currentLevelId);
		if (sr != null)
		{
			
			//stars count painting
			int i = 0;
			// Stars below the earned count get sprite 1 and the rest get sprite 0. For example, 2
			// earned stars swap entries 0 and 1 to 1 and entry 2 to 0. The stars array needs at
			// least three entries, and sr.stars must not exceed them.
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
		Close();
		LoadManager.Load(currentLevelId);
	}
}
