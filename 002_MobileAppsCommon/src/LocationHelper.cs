/*
 * Wraps the Plugin.Permissions and Plugin.Geolocator cross-platform APIs to check or request a
 * permission and to start or stop position updates. The static TrackingEnabled flag records
 * whether listening was started with the caller's handlers attached. ToggleLocationTracking reads
 * this flag so it does not attach or detach the handlers twice.
 */
using System;
using System.Threading.Tasks;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace MobileApps.Common
{
    public static class LocationHelper
    {
        public static bool TrackingEnabled = false;
        private static int count = 0;
  
        /// <summary>
        /// Returns true when the permission is already granted or the request grants it. It also
        /// returns true if the request result has no entry for the permission. After a refusal on
        /// "ios" the openPermissions callback runs, then false is returned.
        /// </summary>
        public static async Task<bool> CheckPermissions(Permission permission, string platform, Action openPermissions)
        {
            var permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
            if (permissionStatus != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
            {
                var newStatus = await CrossPermissions.Current.RequestPermissionsAsync(new[] { permission });

                if (newStatus.ContainsKey(permission) && newStatus[permission] != Plugin.Permissions.Abstractions.PermissionStatus.Granted)
                {
                    if (platform == "ios")
                    {
                        if (openPermissions != null)
                            openPermissions();
                    }
                }
                else
                    return true;
            }
            else
            {
                return true;
            }

            return false;
        }

        public static async Task ToggleLocationTracking(string platform, bool status, EventHandler<PositionEventArgs> positionChanged, EventHandler<PositionErrorEventArgs> positionError)
		{
			if (!status && TrackingEnabled)
			{
				CrossGeolocator.Current.PositionChanged -= positionChanged;
				CrossGeolocator.Current.PositionError -= positionError;
			}

			if (status && !TrackingEnabled)
			{
				CrossGeolocator.Current.PositionChanged += positionChanged;
				CrossGeolocator.Current.PositionError += positionError;
			}

			// Stopping resets TrackingEnabled and count, so a later call with status true attaches
			// the handlers again.
			if (!status && CrossGeolocator.Current.IsListening)
			{
				await CrossGeolocator.Current.StopListeningAsync();
				TrackingEnabled = false;
				count = 0;
			}
			else if (status && !CrossGeolocator.Current.IsListening)
			{
				// Listens with a 10-second minimum time and a minimum distance of 10, without
				// heading. TrackingEnabled turns true only if the plugin reports that listening
				// started.
				if (await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(10), 10, false, new ListenerSettings
				{
					ActivityType = ActivityType.Other,
					AllowBackgroundUpdates = false,
					DeferLocationUpdates = false,
					DeferralDistanceMeters = 10,
					DeferralTime = TimeSpan.FromSeconds(1),
					ListenForSignificantChanges = false,
					PauseLocationUpdatesAutomatically = false
				}))
				{
					TrackingEnabled = true;
				}
			}
		}
	}
}
