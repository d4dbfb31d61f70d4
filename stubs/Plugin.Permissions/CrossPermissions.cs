// Stand-in for the Plugin.Permissions package (not served here): the device's run-time
// permissions, only the members the app calls. It stands for a device on which the user has
// granted every permission the app asks for: each check and request answers Granted.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        public static IPermissions Current { get; } = new GrantedPermissions();

        private sealed class GrantedPermissions : IPermissions
        {
            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) => Task.FromResult(PermissionStatus.Granted);

            // Android asks for a rationale only after the user has refused once.
            public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission) => Task.FromResult(false);

            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions) =>
                Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => PermissionStatus.Granted));

            // There is no settings screen to open here.
            public bool OpenAppSettings() => false;
        }
    }
}
