namespace EllaVanLib.ImageTools
{
    /// <summary>
    /// Icon sizes in pixels.
    /// </summary>
    public enum IconSize
    {
        Size16 = 16,
        Size24 = 24,
        Size36 = 36
    }
}
