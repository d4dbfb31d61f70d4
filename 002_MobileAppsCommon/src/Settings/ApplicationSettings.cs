namespace MobileApps.Common.Settings
{
    /// <summary>
    /// Settings of one app. Apps derive from it to add their own persisted settings.
    /// </summary>
    public class ApplicationSettings
    {
        public VolatileSettings VolatileSettings { get; } = new VolatileSettings();
    }
}
