/*
 * Moves the indicator to a given position and spawns a child from the prefab for each received
 * resource, showing its sprite and a "+count" label. For example, a count of 5 shows "+5", and
 * each entry is destroyed after destroyTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using ElveTro.Common.UI;

public class ResourceReciveIndicatorUIController : MonoBehaviour, IUIController
{
    [SerializeField]
    private GameObject addResourcePrefab;

    [SerializeField]
    private float destroyTime = 2f;

    public void InitIndicator(Vector2 pos)
    {
        transform.position = pos;
    }

    public void ShowResource(Sprite sprite, int count)
    {
        var obj = Instantiate(addResourcePrefab, transform);

        obj.GetComponentInChildren<Image>().sprite = sprite;
        obj.GetComponentInChildren<Text>().text = $"+{count}";

        Destroy(obj, destroyTime);
    }
}
