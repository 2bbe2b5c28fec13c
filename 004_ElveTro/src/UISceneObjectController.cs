/*
 * Pins a UI element over a scene object. Start projects the object's position plus offsetPos into
 * canvas space once, and UpdatePosition can be called again with any world point.
 */
using UnityEngine;
using ElveTro.Common.UI;

public class UISceneObjectController : MonoBehaviour
{
    [SerializeField]
    private Vector3 offsetPos;
    [SerializeField]
    private GameObject sceneObject;

    private void Start()
    {
        UpdatePosition(sceneObject.transform.position + offsetPos);
    }

    public virtual void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public virtual void Destroy()
    {
        Destroy(gameObject);
    }

    public void UpdatePosition(Vector3 worldPos)
    {
        if (UIManager.Canvas == null)
        {
            return;
        }
       
        var CanvasRect = UIManager.Canvas.GetComponent<RectTransform>();
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(worldPos);
        // Maps viewport 0..1 to a canvas-centred offset; for example, a canvas 1920 wide with
        // viewport x 0.75 gives 0.75*1920 - 960 = 480.
        Vector2 proportionalPosition = new Vector2(viewportPosition.x * CanvasRect.sizeDelta.x - CanvasRect.sizeDelta.x * 0.5f, viewportPosition.y * CanvasRect.sizeDelta.y - CanvasRect.sizeDelta.y * 0.5f);
        GetComponent<RectTransform>().anchoredPosition = proportionalPosition;
    }
}
