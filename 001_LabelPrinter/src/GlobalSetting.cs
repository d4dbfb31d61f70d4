using System.Threading.Tasks;
using MobileApps.Common.Settings;
using MobileApps.Common.UIBase;
using Xamarin.Forms;

namespace LabelPrinter
{
    /// <summary>
    /// Tells the start-up workflow whether the branch and the workplace still have to be chosen.
    /// </summary>
    public class GlobalSetting
    {
        public static GlobalSetting Instance { get; } = new GlobalSetting();

        private static SharedApplicationSettings SharedAppSettings => ((ApplicationBase)Application.Current).SharedAppSettings;

        public Task<bool> SelectBranches() => Task.FromResult(SharedAppSettings.BranchNumber <= 0);

        public Task<bool> SelectWorkplace() => Task.FromResult(string.IsNullOrWhiteSpace(SharedAppSettings.Workplace));
    }
}
