// Stand-in for Xamarin.Essentials.AppInfo: the installed app's identity as the app reads it
// (package name for the provisioning request and the store link, version for the info page).
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => "example.vendor.labelprinter";

        public static string VersionString => "1.0.0";
    }
}
