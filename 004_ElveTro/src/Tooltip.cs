/*
 * Base class for singleton tooltips: each subclass passes itself as T and so gets its own static
 * _instance. Awake registers the instance, hides the tooltip at zero alpha, and subscribes to
 * dialog visibility so a dialog becoming visible hides it. Enabling and disabling fade the
 * CanvasGroup, and PrepareTooltip restarts the fade-in from zero.
 */
using UnityEngine;
using UIObject = UnityEngine.GameObject;
using ElveTro.Common;
using ElveTro.Common.UI;
using ElveTro.UI;

public class Tooltip<T> : MonoBehaviour where T : Tooltip<T>
{
    /// <summary>
    /// Static per closed generic type, so Tooltip&lt;A&gt; and Tooltip&lt;B&gt; each hold their own
    /// instance; the last one to wake replaces the earlier one.
    /// </summary>
    protected static T _instance;

    private CanvasAlphaLerp alphaLerp;
    protected RectTransform m_Transform;

    void Awake()
    {
        _instance = this as T;

        EM.StartListening(UIEventTypes.UIDialogVisibileChanged, OnUIDialogVisibileChanged);
        m_Transform = GetComponent<RectTransform>();
        gameObject.SetActive(false);
        var canvasGroup = GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0;
        alphaLerp = new CanvasAlphaLerp(canvasGroup, 0.3f);

        // Subclass setup runs after the instance, transform and fader exist.
        OnAwake();
    }

	protected virtual void OnAwake()
	{
	}
    private void OnEnable() 
    {
        // alphaLerp exists only after Awake's setup, so fading is skipped before then.
        if (alphaLerp != null)
            alphaLerp.SetAlpha(1f);
    }

    private void OnDisable()
    {
        if (alphaLerp != null)
            alphaLerp.SetAlpha(0f);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    /// <summary>
    /// Метод необходим для того, чтобы при интерактивном вызове
    /// сначала сообщить о том что этот элемент нужно активировать
    /// и только потом сразу отобразить
    /// </summary>
    public void PrepareTooltip()
    {
        // Snapping to 0 before fading to 1 makes each call start from transparent, even if the
        // tooltip was already partly visible.
        gameObject.SetActive(true);
        if (alphaLerp != null)
        {
            alphaLerp.SetAlphaWithoutLerp(0f);
            alphaLerp.SetAlpha(1f);
        }
    }

    protected virtual void _ShowByWorld(TooltipTransformData data)
    {
        // Positions the static instance's transform, which need not be this object's.
        TooltipHelper.TransformByWorld(_instance.m_Transform, data);
    }

    protected virtual void _ShowByScreen(TooltipTransformData data)
    {
        TooltipHelper.TransformByScreen(_instance.m_Transform, data);
    }

    /// <summary>
    /// Does nothing when no instance is registered, including after OnDestroy has cleared it.
    /// </summary>
    public static void ForceDeactivate()
    {
        if (_instance != null)
        {
            _instance.gameObject.SetActive(false);
        }
    }

    private void OnUIDialogVisibileChanged(object data)
    {
        if (gameObject == null)
            return;
        // Only a true payload hides the tooltip; false leaves it as it is.
        if ((bool)data)
        {
            gameObject.SetActive(false);
        }
    }
}
