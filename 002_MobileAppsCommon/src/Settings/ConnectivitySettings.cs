using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace MobileApps.Common.Settings
{
    /// <summary>
    /// This class can be used to store and retrieve all settings values, related to the establishment of a successful client-server connection within a RSB mobile device management context.
    /// Note that these settings values are stored on device level, whereas others are kept in the <see cref="SharedApplicationSettings"/> class.
    /// </summary>
    public static class ConnectivitySettings
    {

        /// <summary>
        /// Note that all mobile apps within the RSB mobile environment share the same endpoint configuration data.
        /// Therefore this constant can be used to store these settings in a shared location/file.
        /// </summary>
        private const string SharedDevicePreferences = "HSM.SharedDevicePreferences";



        /// <summary>
        /// Stored in the shared device file, so every app on the device reads and writes the same
        /// value; a null, empty or whitespace value removes the key instead of storing it.
        /// </summary>
        public static string MobileDeviceManagementEndpoint
        {
            get { return Preferences.Get(nameof(MobileDeviceManagementEndpoint), null, SharedDevicePreferences); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove(nameof(MobileDeviceManagementEndpoint), SharedDevicePreferences);
                }
                else
                {
                    Preferences.Set(nameof(MobileDeviceManagementEndpoint), value, SharedDevicePreferences);
                }
            }
        }


        /// <summary>
        /// Returns a unique device identifier.
        /// The device identifier will be created on first access (if none is stored yet) and get stored to device preferences.
        /// You should never reset this settings value (except you want to "overwrite" a previously generated device identification).
        /// </summary>
        public static Guid DeviceIdentifier
        {
            get
            {
                var deviceIdString = Preferences.Get(nameof(DeviceIdentifier), null, SharedDevicePreferences);

                // A missing, unparsable or all-empty stored value counts as absent, so a new
                // identifier is generated rather than returning Guid.Empty.
                if (!string.IsNullOrWhiteSpace(deviceIdString) && Guid.TryParse(deviceIdString, out Guid deviceId) && !Guid.Empty.Equals(deviceId))
                {
                    return deviceId;
                }
                else
                {
                    deviceId = Guid.NewGuid();
                    // Persisting through the setter means later reads return the same identifier;
                    // without it every read would yield a fresh Guid.
                    DeviceIdentifier = deviceId;
                    return deviceId;
                }
            }
            // Private so callers cannot overwrite the identifier; setting Guid.Empty removes the
            // key, which makes the next read generate a new one.
            private set
            {
                if (Guid.Empty.Equals(value))
                {
                    Preferences.Remove(nameof(DeviceIdentifier), SharedDevicePreferences);
                }
                else
                {
                    Preferences.Set(nameof(DeviceIdentifier), value.ToString(), SharedDevicePreferences);
                }
            }
        }


        /// <summary>
        /// A null, empty or whitespace value removes the key, so the getter then returns null.
        /// </summary>
        public static string SystemTID
        {
            get { return Preferences.Get(nameof(SystemTID), null, SharedDevicePreferences); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove(nameof(SystemTID), SharedDevicePreferences);
                }
                else
                {
                    Preferences.Set(nameof(SystemTID), value, SharedDevicePreferences);
                }
            }
        }


        /// <summary>
        /// Same removal rule as the other string settings: blank input deletes the stored name.
        /// </summary>
        public static string SystemName
        {
            get { return Preferences.Get(nameof(SystemName), null, SharedDevicePreferences); }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    Preferences.Remove(nameof(SystemName), SharedDevicePreferences);
                }
                else
                {
                    Preferences.Set(nameof(SystemName), value, SharedDevicePreferences);
                }
            }
        }




        /// <summary>
        /// The provisioning server's signing certificate (base64), pinned at the first provisioning.
        /// </summary>
        public static string SigningKey
        {
            get { return Preferences.Get(nameof(SigningKey), null, SharedDevicePreferences); }
            set { Preferences.Set(nameof(SigningKey), value, SharedDevicePreferences); }
        }

        /// <summary>
        /// Determines whether connectivity settings have been initialized.
        /// </summary>
        public static bool IsProvisioned()
        {
            // Only the endpoint and SystemTID decide provisioning; SystemName and DeviceIdentifier
            // are not checked.
            if (!string.IsNullOrWhiteSpace(MobileDeviceManagementEndpoint) && !string.IsNullOrWhiteSpace(SystemTID))
            {
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Resets all resource provisioning - endpoints, system id, etc.
        /// After calling this method, you would need to provision all resources again in order to be able to connect to the mobile platform environment.
        /// </summary>
        public static void ResetProvisioning()
        {
            // Each assignment goes through a setter that removes the key for null or blank input,
            // so null and "" both clear the value.
            SystemTID = null;
            SystemName = "";
            // DeviceIdentifier is left untouched, so the device keeps the same identifier after
            // re-provisioning.
            MobileDeviceManagementEndpoint = null;
        }




    }
}
