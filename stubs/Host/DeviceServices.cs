// Stand-in for the device services of the Android head project: the camera can be opened, and a toolbar
// badge is kept so that the text screen can show it beside its toolbar item.
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using PRILALIN.Mobile.Platform.Contracts;
using PRILALIN.Mobile.Scan2Go.Contracts;
using Xamarin.Forms;

namespace LabelPrinter.Host
{
    public class CameraPermissionsTester : ICameraPermissionsTester
    {
        public Task<bool> TestCameraPermissionsAsync() => Task.FromResult(true);

        public bool TestCameraPermissions() => true;
    }

    public class ToolbarItemBadgeService : IToolbarItemBadgeService
    {
        static readonly ConditionalWeakTable<ToolbarItem, string> badges = new ConditionalWeakTable<ToolbarItem, string>();

        public void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor) => badges.AddOrUpdate(item, value);

        public static string Badge(ToolbarItem item) => badges.TryGetValue(item, out var value) ? value : null;
    }
}
