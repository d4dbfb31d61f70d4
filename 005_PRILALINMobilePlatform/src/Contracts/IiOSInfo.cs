namespace PRILALIN.Mobile.Platform.Contracts
{
    /// <summary>
    /// iOS service that tells whether the device has the iPhone X screen shape.
    /// </summary>
    public interface IiOSInfo
    {
        bool IsIphoneX();
    }
}
