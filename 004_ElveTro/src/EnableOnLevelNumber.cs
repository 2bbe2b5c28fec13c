/*
 * On Awake, turns this object on or off, or only its BoxCollider2D when useBoxCollider2D is set,
 * depending on whether a saved result exists for level number. A found result turns it on, or off
 * when disableOnLevelNumber is set. A missing result gives the opposite state.
 */
using System.Linq;
using UnityEngine;
using ElveTro.Common.Profile;
using ElveTro.Gameplay.LevelResultSystem;

public class EnableOnLevelNumber : MonoBehaviour
{
    [SerializeField] private int number = 0;
    [SerializeField] private bool disableOnLevelNumber = false;
    [SerializeField] private bool useBoxCollider2D = false;

    void Awake()
    {
        var data = ProfileManager.GetProfileData<LevelProfileData>();

        // When fewer results are stored than number, the lookup is skipped and the level is
        // treated as having no result.
        if (data.LevelResults.Count() >= number)
        {
            var res = data.GetLevelResult("LVL-" + number);

            // Single-digit numbers are retried with a leading zero, so number 5 tries LVL-5 and
            // then LVL-05.
            if (number < 10 && res == null)
            {
                res = data.GetLevelResult("LVL-0" + number);
            }

            if (res != null)
            {
                if (useBoxCollider2D)
                {
                    GetComponent<BoxCollider2D>().enabled = !disableOnLevelNumber;
                }
                else
                {
                    gameObject.SetActive(!disableOnLevelNumber);
                }
            }
            else
            {
                if (useBoxCollider2D)
                {
                    GetComponent<BoxCollider2D>().enabled = disableOnLevelNumber;
                }
                else
                {
                    gameObject.SetActive(disableOnLevelNumber);
                }
            }
        }
        else
        {
            if (useBoxCollider2D)
            {
                GetComponent<BoxCollider2D>().enabled = disableOnLevelNumber;
            }
            else
            {
                gameObject.SetActive(disableOnLevelNumber);
            }
        }
    }

}
