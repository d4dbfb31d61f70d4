namespace PRILALIN.Mobile.Platform.Partials
{
    /// <summary>
    /// How ScannerOverlayCorners marks the scan window: Fill with the thin frame, Corners with the
    /// corner brackets, Rectangle with both.
    /// </summary>
    public enum BorderType
    {
        Fill,
        Corners,
        Rectangle,
    }
}
