/*
 * Tests camera access by opening the camera with id 0 and releasing it at once, treating any
 * exception as failure. The async and sync methods do the same work, and the class is registered
 * as a Xamarin.Forms dependency.
 */
using Android.Hardware;
using PRILALIN.Mobile.Platform.Contracts;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(PRILALIN.Mobile.Platform.Droid.CameraPermissionsTester))]

namespace PRILALIN.Mobile.Platform.Droid
{
    public class CameraPermissionsTester : ICameraPermissionsTester
    {
        /// <summary>
        /// Has no await, so it runs synchronously on the caller's thread and returns an already
        /// completed task.
        /// </summary>
        public async Task<Boolean> TestCameraPermissionsAsync()
        {
            try
            {
                Camera camera = Camera.Open(0);
                camera.Release();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public Boolean TestCameraPermissions()
        {
            try
            {
                Camera camera = Camera.Open(0);
                camera.Release();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
