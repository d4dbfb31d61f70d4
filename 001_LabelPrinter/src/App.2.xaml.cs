/*
 * Part of the App class that holds process-wide static state: typed settings, plus a
 * scanned-article model and a label-printing model that any code can read or replace.
 */
using System;
using System.Threading.Tasks;
using LabelPrinter.Models;
using LabelPrinter.Settings;
using LabelPrinter.UI.ViewModels;
using LabelPrinter.UI.ViewModels.MainMenu;
using MobileApps.Common.UIBase;
using MobileApps.Localization;
using Xamarin.Forms;

namespace LabelPrinter
{
    public partial class App : ApplicationBase
    {
        /// <summary>
        /// Using 'new' hides the base class's AppSettings, so code that reaches it through
        /// ApplicationBase gets the base member, not this typed instance.
        /// </summary>
        public new static LabelPrinterSettings AppSettings { get; } = new LabelPrinterSettings();

        public static ScannedArticleModel ScannedArticleModel { get; set; } = new ScannedArticleModel();

        public static LabelPrintingModel LabelPrintingModel { get; set; } = new LabelPrintingModel();

        /// <summary>
        /// Returns true when CheckDeviceProvisioning returns false.
        /// </summary>
        async Task<bool> ShouldUnProvision() => !await CheckDeviceProvisioning();

    }
}
