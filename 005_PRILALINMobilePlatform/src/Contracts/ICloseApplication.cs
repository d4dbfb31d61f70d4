namespace PRILALIN.Mobile.Platform.Contracts
{
    /// <summary>
    /// Platform service that ends the application.
    /// </summary>
    public interface ICloseApplication
    {
        void CloseApp();
    }
}
