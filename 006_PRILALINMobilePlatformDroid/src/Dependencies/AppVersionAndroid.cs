/*
 * Registers an IAppVersion implementation with the Xamarin.Forms dependency service; every
 * property get reads the installed package's version from the Android package manager.
 */
[assembly: Xamarin.Forms.Dependency(typeof(PRILALIN.Mobile.Platform.Droid.Dependencies.AppVersionAndroid))]

namespace PRILALIN.Mobile.Platform.Droid.Dependencies
{
    using Android.App;
    using PRILALIN.Mobile.Platform.Contracts;

    public class AppVersionAndroid : IAppVersion
    {
        public string AppVersionUI
        {
            get
            {
                var context = Application.Context;
                var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                // The display form combines both values; for example, version name 1.2 with code 7
                // gives "1.2 (7)".
                return $"{info.VersionName} ({info.VersionCode})";
            }
        }

        public string AppVersion
        {
            get
            {
                var context = Application.Context;
                var info = context.PackageManager.GetPackageInfo(context.PackageName, 0);
                // Returns only the numeric version code, as text.
                return info.VersionCode.ToString();
            }
        }
    }
}
