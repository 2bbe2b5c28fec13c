/*
 * Sets a Text's string and returns the preferred width and height of its RectTransform, for
 * callers that resize a container around the text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElveTro.UI
{
    [RequireComponent(typeof(Text))]
    public class UITextSizeFilter : MonoBehaviour
    {
        public Vector2 ApplyTextWithResize(string text)
        {
            var _textView = GetComponent<Text>();
            // The text is assigned before measuring so the preferred size is taken for the new
            // string.
            _textView.text = text;
            return GetRectSizeByText(text, GetComponent<RectTransform>());
        }

        public static Vector2 GetRectSizeByText(string text, RectTransform rect)
        {
            // Axis 0 is horizontal and axis 1 vertical in LayoutUtility.GetPreferredSize, giving
            // width then height.
            float w = LayoutUtility.GetPreferredSize(rect, 0);
            float h = LayoutUtility.GetPreferredSize(rect, 1);

            return new Vector2(w, h);
        }
    }
}
