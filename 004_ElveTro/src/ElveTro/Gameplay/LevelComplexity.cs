namespace ElveTro.Gameplay
{
    /// <summary>
    /// Easy is the default value 0.
    /// </summary>
    public enum LevelComplexity
    {
        Easy,
        Normal,
        Hard,
        // No complexity chosen: the serialized default.
        NONE = Easy
    }
}
