/*
 * Rewrites the game window's title with a localized suffix from the title_bar_ce key. The window
 * handle is looked up once, by a title equal to Application.productName, when the class is first
 * used, and every update writes to that cached handle. Each update method checks substrings of
 * productName to decide whether to append the suffix, a Demo tag, or both.
 */
using UnityEngine;
public static class WindowsTitleNameControl
{
    /// <summary>
    /// Set once by the static constructor; later title changes do not refresh it.
    /// </summary>
    private static System.IntPtr windowPtr;

    // The user32 calls go to the stand-in in stubs/Runtime/User32.cs (no user32 here).
    public static bool SetWindowText(System.IntPtr hwnd, string lpString) => User32.SetWindowText(hwnd, lpString);

    public static System.IntPtr FindWindow(string className, string windowName) => User32.FindWindow(className, windowName);

    static WindowsTitleNameControl()
    {
        windowPtr = FindWindow(null, Application.productName);
    }

    public static void UpdateTitle()
    {
        string text = Localization.Get("title_bar_ce");
        string productName = Application.productName;

        // Example with suffix X: "Game" becomes "Game - X", while a name that already contains X
        // but not "CE" is left alone. The checks are case-sensitive.
        if (!productName.Contains(text) && !productName.Contains("CE"))
        {
            string newGame = productName + " - " + text;
            SetWindowText(windowPtr, newGame);
        }
        else if (productName.Contains("CE"))
        {
            // "Game_CE" and "Game CE" both become "Game - X".
            string oldGame = productName.Replace(" CE", "").Replace("_CE", "");
            string newGame = oldGame + " - " + text;
            SetWindowText(windowPtr, newGame);
        }
    }

    public static void UpdateTitleCEDemo()
    {
        string text = Localization.Get("title_bar_ce");
        string productName = Application.productName;

        if (!productName.Contains(text) && !productName.Contains("CE"))
        {
            // "Game Demo" becomes "Game - X" and drops its Demo tag, while "Game" becomes "Game -
            // X Demo".
            if (Application.productName.Contains("Demo"))
            {
                string oldGame = productName.Replace(" Demo", "").Replace("_Demo", "");
                string newGame = oldGame + " - " + text;
                SetWindowText(windowPtr, newGame);
            }
            else
            {
                string newGame = productName + " - " + text + " Demo";
                SetWindowText(windowPtr, newGame);
            }
        }
        else if (productName.Contains("CE"))
        {
            if (!Application.productName.Contains("Demo"))
            {
                string oldGame = productName.Replace(" CE", "").Replace("_CE", "");
                string newGame = oldGame + " - " + text + " Demo";
                SetWindowText(windowPtr, newGame);
            }
            else
            {
                // remove all
                string oldGame = productName
                    .Replace(" CE", "")
                    .Replace("_CE", "")
                    .Replace(" Demo", "")
                    .Replace("_Demo", "");
                // Both tags are stripped first, so "Game CE Demo" becomes "Game - X Demo".
                string newGame = oldGame + " - " + text + " Demo";
                SetWindowText(windowPtr, newGame);
            }
        }
        else if (!productName.Contains("Demo"))
        {
            // Reached only when the name contains X but not "CE"; only a missing Demo tag is
            // added.
            string newGame = productName + " Demo";
            SetWindowText(windowPtr, newGame);
        }
    }

    public static void UpdateTitleSEDemo()
    {
        // Appends " Demo" unless the product name already contains it; the localized suffix is not
        // used here.
        if (!Application.productName.Contains("Demo"))
        {
            string newGame = Application.productName + " Demo";
            SetWindowText(windowPtr, newGame);
        }
    }
}
