/// <summary>
/// Plain pair of integers giving a screen's width and height.
/// </summary>
public struct ScreenResolution
{
    public int width;
    public int height;
}
