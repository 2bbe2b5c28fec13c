//Коды событий, касающиеся UI
public static class UIEventTypes
{
    /// <summary>
    /// UI dialog codes use the 0x11000 range.
    /// </summary>
    public const int OpenDialog = 0x11001;

    public const int UIDialogVisibileChanged = 0x11002;

}
