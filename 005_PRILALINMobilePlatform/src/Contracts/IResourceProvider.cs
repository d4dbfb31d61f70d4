using System.IO;

namespace PRILALIN.Mobile.Platform.Contracts
{
    /// <summary>
    /// Platform service that opens a file bundled with the app.
    /// </summary>
    public interface IResourceProvider
    {
        Stream GetResource(string resourceName);
    }
}
