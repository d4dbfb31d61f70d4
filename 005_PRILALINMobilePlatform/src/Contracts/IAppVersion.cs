namespace PRILALIN.Mobile.Platform.Contracts
{
    /// <summary>
    /// Platform service that reads the installed app's version: AppVersionUI for display,
    /// AppVersion for comparisons.
    /// </summary>
    public interface IAppVersion
    {
        string AppVersionUI { get; }
        string AppVersion { get; }
    }
}
