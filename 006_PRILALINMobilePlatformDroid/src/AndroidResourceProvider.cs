/*
 * Opens a named file from the app's Android assets and returns it as a stream. The assembly
 * attribute registers this class as the Xamarin.Forms dependency for IResourceProvider.
 */
using System;
using System.IO;
using Android.App;
using PRILALIN.Mobile.Platform.Contracts;

[assembly: Xamarin.Forms.Dependency(typeof(PRILALIN.Mobile.Platform.Droid.AndroidResourceProvider))]

namespace PRILALIN.Mobile.Platform.Droid
{
    public class AndroidResourceProvider : IResourceProvider
    {
        public Stream GetResource(String resourceName)
        {
            Android.Content.Res.AssetFileDescriptor asset = Application.Context.Assets.OpenFd(resourceName);
            Stream stream = asset?.CreateInputStream();
            return stream;
        }
    }
}
