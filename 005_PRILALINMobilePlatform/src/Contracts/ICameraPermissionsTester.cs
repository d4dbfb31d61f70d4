using System.Threading.Tasks;

namespace PRILALIN.Mobile.Platform.Contracts
{
    /// <summary>
    /// Platform service that tells whether the camera can really be opened.
    /// </summary>
    public interface ICameraPermissionsTester
    {
        Task<bool> TestCameraPermissionsAsync();
        bool TestCameraPermissions();
    }
}
