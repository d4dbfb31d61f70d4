/*
 * Backs an info and contact screen. It exposes the installed app version for binding and one
 * command whose string parameter picks an action. Fixed keys open the store page, a mail client or
 * the web site through the platform's URI handler. Any other value is treated as a type name, and
 * an instance of that type is pushed as the next page; failures are shown as an error alert.
 */
using System;
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Command;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileApps.Common.UI.ViewModels.InfoContact
{
    public class InfoContactViewModel : BaseViewModel
    {
        private string _version;

        public InfoContactViewModel()
        {
            Version = AppInfo.VersionString;
        }

        public string Version
        {
            get => _version;
            set
            {
                if (string.Equals(_version, value, StringComparison.Ordinal))
                    return;
                _version = value;
                OnPropertyChanged();
            }
        }

        public Command<string> ButtonTapped
        {
            // A new Command is built on each read; it holds no state, so a binding that reads the
            // property again gets an equivalent command.
            get { return new Command<string>(OnButtonTapped); }
        }

        private async void OnButtonTapped(string viewPage)
        {
            if (string.IsNullOrEmpty(viewPage))
                return;

            switch(viewPage)
            {
                case "RATE":
                    // Only iOS and Android open anything for this key; on other platforms the tap
                    // does nothing.
                    if (Device.RuntimePlatform == "iOS")
                        Device.OpenUri(new Uri("http://appstore.com/sample-vendor/LabelPrinter"));

                    if (Device.RuntimePlatform == "Android")
                        Device.OpenUri(new Uri("market://details?id=" + AppInfo.PackageName));
                    break;
                case "EMAIL":
                    Device.OpenUri(new Uri("mailto:poolsupport@vendor.example"));
                    break;
                case "WEBSITE":
                    if (Device.RuntimePlatform == "iOS")
		        Device.OpenUri(new Uri("https://www.vendor.example"));

                    if (Device.RuntimePlatform == "Android")
		        Device.OpenUri(new Uri("https://www.vendor.example"));
                    break;
                default: 
                    try
                    {
                        // try to open viewpage as a BaseContentPage 
                        Page nextPage = (Page)Activator.CreateInstance(Type.GetType(viewPage));

                        await NavigateNext((UIBase.BaseContentPage)nextPage);
                    }
                    catch(Exception ex)
                    {
                        await DisplayCustomAlert(Localize("Common.Error"), ex.Message, Localize("Common.OK"));
                    }
                    break;
            }
        }
    }
}
