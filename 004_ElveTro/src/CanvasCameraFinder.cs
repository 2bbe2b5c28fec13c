using UnityEngine;
using UnityEngine.Assertions;

/// <summary>
/// Finds camera for UI canvas.
/// Warning: Camera.main root component should be always applicable for use as UI projector.
/// </summary>
public class CanvasCameraFinder : MonoBehaviour
{
    Canvas canvas;
    public Canvas Canvas
    {
        get
        {
            // Looked up once and cached.
            if (canvas == null)
            {
                canvas = GetComponent<Canvas>();
                return canvas;
            }
            else return canvas;
        }
    }

    void OnEnable()
    {
        FindCamera();
    }

    /// <summary>
    /// Checked every frame so the canvas picks up Camera.main again if its camera is lost.
    /// </summary>
    void Update()
    {
        FindCamera();
    }

    void FindCamera()
    {
        if (Canvas.worldCamera == null)
        {
            Canvas.worldCamera = Camera.main;
        }

        // Written only when it differs, to avoid setting it again every frame.
        if (Canvas.planeDistance != 10)
        {
            Canvas.planeDistance = 10;
        }
    }
}
