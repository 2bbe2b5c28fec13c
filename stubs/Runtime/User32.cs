// Stand-in for the Windows user32 window calls (FindWindow, SetWindowText): the player has one
// window, handle 1, titled Application.productName until SetWindowText renames it.
using System;
using UnityEngine;

public static class User32
{
    static readonly IntPtr window = new IntPtr(1);
    static string title;

    static User32() { EngineHost.OnReset += () => title = null; }

    public static string WindowTitle => title ?? Application.productName;

    public static IntPtr FindWindow(string className, string windowName)
    {
        return windowName == WindowTitle ? window : IntPtr.Zero;
    }

    public static bool SetWindowText(IntPtr hwnd, string lpString)
    {
        if (hwnd != window)
            return false;
        title = lpString;
        return true;
    }
}
