// Stand-in for Xamarin.Essentials.DeviceInfo, DevicePlatform and DeviceIdiom: describes the
// handheld Android phone the app runs on (sent as information in the provisioning request).
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static string Name => Environment.MachineName;

        /// <summary>
        /// Model, Manufacturer and VersionString are fixed values in this stub, whereas
        /// Xamarin.Essentials reads them from the running device.
        /// </summary>
        public static string Model => "LabelPrinter host";

        public static string Manufacturer => "stand-in";

        public static string VersionString => "11";

        public static DevicePlatform Platform => DevicePlatform.Android;

        public static DeviceIdiom Idiom => DeviceIdiom.Phone;
    }

    public readonly struct DevicePlatform
    {
        private readonly string _name;

        private DevicePlatform(string name) => _name = name;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public override string ToString() => _name ?? string.Empty;
    }

    public readonly struct DeviceIdiom
    {
        private readonly string _name;

        private DeviceIdiom(string name) => _name = name;

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public override string ToString() => _name ?? string.Empty;
    }
}
