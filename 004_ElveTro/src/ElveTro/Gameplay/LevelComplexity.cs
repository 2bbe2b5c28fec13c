namespace ElveTro.Gameplay
{
    /// <summary>
    /// Easy is the default value 0.
    /// </summary>
    public enum LevelComplexity
    {
        Easy,
        Normal,
        Hard
    }
}
