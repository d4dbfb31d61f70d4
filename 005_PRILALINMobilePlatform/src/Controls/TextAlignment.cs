namespace PRILALIN.Mobile.Platform.Controls
{
    /// <summary>
    /// Text alignment of ExtendedEntry and ExtendedPicker.
    /// </summary>
    public enum TextAlignment
    {
        Left,
        Center,
        Right,
        End,
    }
}
