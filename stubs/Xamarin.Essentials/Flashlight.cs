// Stand-in for Xamarin.Essentials.Flashlight (and the two exceptions its callers catch): the
// torch is a plain on/off state, as no lamp is attached here.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Flashlight
    {
        public static bool IsOn { get; private set; }

        public static Task TurnOnAsync()
        {
            IsOn = true;
            return Task.CompletedTask;
        }

        public static Task TurnOffAsync()
        {
            IsOn = false;
            return Task.CompletedTask;
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public class PermissionException : UnauthorizedAccessException
    {
        public PermissionException(string message) : base(message)
        {
        }
    }
}
