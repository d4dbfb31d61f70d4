using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Extensions
{
    /// <summary>
    /// Runs work on the main thread from any element (page or application); each task completes
    /// when the work has completed and carries its exceptions.
    /// </summary>
    public static class ElementExtensions
    {
        public static Task<T> BeginInvokeOnMainThreadAsync<T>(this Element element, Func<Task<T>> func)
        {
            return Device.InvokeOnMainThreadAsync(func);
        }

        /// <summary>
        /// Gives true once the work has completed.
        /// </summary>
        public static async Task<bool> BeginInvokeOnMainThreadAsync(this Element element, Func<Task> func)
        {
            await Device.InvokeOnMainThreadAsync(func);
            return true;
        }

        public static Task BeginInvokeOnMainThreadAsync(this Element element, Action action)
        {
            return Device.InvokeOnMainThreadAsync(action);
        }
    }
}
