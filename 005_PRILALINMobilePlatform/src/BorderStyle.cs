namespace PRILALIN.Mobile.Platform
{
    /// <summary>
    /// Border drawn around ExtendedEntry and ExtendedPicker when HasBorder is set.
    /// </summary>
    public enum BorderStyle
    {
        None,
        Rect,
        Default,
        Rounded,
        ShowTopAndBottom,
    }
}
