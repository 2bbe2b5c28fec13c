/*
 * Shows a short index label for the loaded level and points a tooltip at that level's name key.
 * Awake subscribes OnLevelLoaded to the LevelLoaded event. Each event's payload, a level tag
 * string, is mapped through a fixed switch to label text. The tooltip tag is derived from the same
 * tag on every event, whether or not the switch matched.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelIndexUIController : MonoBehaviour
{
    [SerializeField] private Text levelIndexNameText;
    [SerializeField] private TooltipUIGraphic tooltip;

    private void Awake()
    {
        // Only subscribes, so no label is shown until the first LevelLoaded event after this
        // component wakes.
        EM.StartListening(EventTypes.LevelLoaded, OnLevelLoaded);
    }

    /// <summary>
    /// Sets the label from the tag, then the tooltip. A tag with no case leaves the label showing
    /// whatever an earlier event set, while the tooltip still moves to the new tag's name key.
    /// </summary>
    private void OnLevelLoaded(object data)
    {
        // The payload must be a string: a value of another type makes this cast throw before
        // either the label or the tooltip changes. A null payload passes the cast and matches no
        // case.
        string tag = (string)data;

        switch (tag)
        {
            // The two G tags are numbered from zero but labelled from one, so LVL_G-0 shows T1 and
            // LVL_G-1 shows T2.
            case "LVL_G-0":
                levelIndexNameText.text = "T1";
                break;
            case "LVL_G-1":
                levelIndexNameText.text = "T2";
                break;
            // B tags keep their number as written after a B prefix, so LVL_B-3 shows B3; the cases
            // cover 1 to 6 only.
            case "LVL_B-1":
                levelIndexNameText.text = "B1";
                break;
            case "LVL_B-2":
                levelIndexNameText.text = "B2";
                break;
            case "LVL_B-3":
                levelIndexNameText.text = "B3";
                break;
            case "LVL_B-4":
                levelIndexNameText.text = "B4";
                break;
            case "LVL_B-5":
                levelIndexNameText.text = "B5";
                break;
            case "LVL_B-6":
                levelIndexNameText.text = "B6";
                break;
            // P tags follow the same pattern with a P prefix, from LVL_P-1 to LVL_P-6.
            case "LVL_P-1":
                levelIndexNameText.text = "P1";
                break;
            case "LVL_P-2":
                levelIndexNameText.text = "P2";
                break;
            case "LVL_P-3":
                levelIndexNameText.text = "P3";
                break;
            case "LVL_P-4":
                levelIndexNameText.text = "P4";
                break;
            case "LVL_P-5":
                levelIndexNameText.text = "P5";
                break;
            case "LVL_P-6":
                levelIndexNameText.text = "P6";
                break;
            // Plain tags carry a two-digit number and the label drops the leading zero, so LVL-01
            // shows 1 and LVL-09 shows 9. Matching is exact, so a tag written as LVL-1 without the
            // zero finds no case.
            case "LVL-01":
                levelIndexNameText.text = "1";
                break;
            case "LVL-02":
                levelIndexNameText.text = "2";
                break;
            case "LVL-03":
                levelIndexNameText.text = "3";
                break;
            case "LVL-04":
                levelIndexNameText.text = "4";
                break;
            case "LVL-05":
                levelIndexNameText.text = "5";
                break;
            case "LVL-06":
                levelIndexNameText.text = "6";
                break;
            case "LVL-07":
                levelIndexNameText.text = "7";
                break;
            case "LVL-08":
                levelIndexNameText.text = "8";
                break;
            case "LVL-09":
                levelIndexNameText.text = "9";
                break;
            // From 10 upward the label is the two digits unchanged, so LVL-10 shows 10.
            case "LVL-10":
                levelIndexNameText.text = "10";
                break;
            case "LVL-11":
                levelIndexNameText.text = "11";
                break;
            case "LVL-12":
                levelIndexNameText.text = "12";
                break;
            case "LVL-13":
                levelIndexNameText.text = "13";
                break;
            case "LVL-14":
                levelIndexNameText.text = "14";
                break;
            case "LVL-15":
                levelIndexNameText.text = "15";
                break;
            case "LVL-16":
                levelIndexNameText.text = "16";
                break;
            case "LVL-17":
                levelIndexNameText.text = "17";
                break;
            case "LVL-18":
                levelIndexNameText.text = "18";
                break;
            case "LVL-19":
                levelIndexNameText.text = "19";
                break;
            case "LVL-20":
                levelIndexNameText.text = "20";
                break;
            case "LVL-21":
                levelIndexNameText.text = "21";
                break;
            case "LVL-22":
                levelIndexNameText.text = "22";
                break;
            case "LVL-23":
                levelIndexNameText.text = "23";
                break;
            case "LVL-24":
                levelIndexNameText.text = "24";
                break;
            case "LVL-25":
                levelIndexNameText.text = "25";
                break;
            case "LVL-26":
                levelIndexNameText.text = "26";
                break;
            case "LVL-27":
                levelIndexNameText.text = "27";
                break;
            case "LVL-28":
                levelIndexNameText.text = "28";
                break;
            case "LVL-29":
                levelIndexNameText.text = "29";
                break;
            case "LVL-30":
                levelIndexNameText.text = "30";
                break;
            case "LVL-31":
                levelIndexNameText.text = "31";
                break;
            case "LVL-32":
                levelIndexNameText.text = "32";
                break;
            case "LVL-33":
                levelIndexNameText.text = "33";
                break;
            case "LVL-34":
                levelIndexNameText.text = "34";
                break;
            case "LVL-35":
                levelIndexNameText.text = "35";
                break;
            case "LVL-36":
                levelIndexNameText.text = "36";
                break;
            case "LVL-37":
                levelIndexNameText.text = "37";
                break;
            case "LVL-38":
                levelIndexNameText.text = "38";
                break;
            case "LVL-39":
                levelIndexNameText.text = "39";
                break;
            case "LVL-40":
                levelIndexNameText.text = "40";
                break;
            case "LVL-41":
                levelIndexNameText.text = "41";
                break;
            case "LVL-42":
                levelIndexNameText.text = "42";
                break;
            case "LVL-43":
                levelIndexNameText.text = "43";
                break;
            case "LVL-44":
                levelIndexNameText.text = "44";
                break;
            case "LVL-45":
                levelIndexNameText.text = "45";
                break;
            case "LVL-46":
                levelIndexNameText.text = "46";
                break;
            case "LVL-47":
                levelIndexNameText.text = "47";
                break;
            case "LVL-48":
                levelIndexNameText.text = "48";
                break;
            case "LVL-49":
                levelIndexNameText.text = "49";
                break;
            case "LVL-50":
                levelIndexNameText.text = "50";
                break;
            case "LVL-51":
                levelIndexNameText.text = "51";
                break;
            case "LVL-52":
                levelIndexNameText.text = "52";
                break;
            case "LVL-53":
                levelIndexNameText.text = "53";
                break;
            case "LVL-54":
                levelIndexNameText.text = "54";
                break;
            case "LVL-55":
                levelIndexNameText.text = "55";
                break;
            case "LVL-56":
                levelIndexNameText.text = "56";
                break;
            case "LVL-57":
                levelIndexNameText.text = "57";
                break;
            case "LVL-58":
                levelIndexNameText.text = "58";
                break;
            case "LVL-59":
                levelIndexNameText.text = "59";
                break;
            // LVL-60 is the highest plain tag handled; LVL-61 or above leaves the label as it was.
            case "LVL-60":
                levelIndexNameText.text = "60";
                break;
        }
        // The key appends -Name to the raw tag, so LVL-07 gives LVL-07-Name. ClickToContinueDialog
        // builds its header key from the current level in the same tag-plus-Name form.
        tooltip.SetTooltipTag($"{tag}-Name");
    }
}
