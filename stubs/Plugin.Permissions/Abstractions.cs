// Stand-in for Plugin.Permissions.Abstractions (Plugin.Permissions package, not served here):
// the interface and enums the app uses.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);

        Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);

        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);

        bool OpenAppSettings();
    }

    public enum Permission
    {
        Camera,
        Storage
    }

    public enum PermissionStatus
    {
        Unknown,
        Granted
    }
}
