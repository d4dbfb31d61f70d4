/*
 * Builds a tappable list of third-party license links on the licenses page. OnInitialize requires
 * a StackLayout named OpenSourceLinks and throws if it is missing. It then fills Items with fixed
 * name and URL pairs and, on the main thread, adds one Label per item with a tap recognizer bound
 * to OpenUrlCommand. Tapping a label passes that item's Uri to Device.OpenUri. ThridPartyLicense
 * parses its URL string into a Uri at construction.
 */
using MobileApps.Common.UIBase;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileApps.Common.UI.ViewModels.InfoContact
{
    public class LicensesViewModel : BaseViewModel
    {
        private ObservableCollection<ThridPartyLicense> _items = new ObservableCollection<ThridPartyLicense>();

        public LicensesViewModel() : base()
        {
        }

        protected override Task OnInitialize()
        {
            //Build layout for links to 3rd. party licenses
            const string  controlName="OpenSourceLinks";
            // The lookup sits outside the try block, so the exception for a missing layout escapes
            // OnInitialize instead of being discarded.
            StackLayout layout = Page.Content.FindByName<StackLayout>(controlName);
            if (layout == null)
            {
                throw new Exception($"Stacklayout with x:Name '{controlName}' not found in View 'LicensesPage'");
            }

            // Any exception thrown while adding items, such as a UriFormatException from a
            // malformed string, is caught and discarded, which leaves the list holding only the
            // items added before it.
            try
            { 
                Items.Add(new ThridPartyLicense("FormsToolkit", "https://github.com/jamesmontemagno/xamarin.forms-toolkit/blob/master/LICENSE.md"));
                Items.Add(new ThridPartyLicense("Microsoft.NETCore.UniversalPlatform", "https://github.com/dotnet/core-setup/blob/master/LICENSE.TXT"));
                Items.Add(new ThridPartyLicense("NETStandard.Library", "https://github.com/dotnet/standard/blob/master/LICENSE.TXT"));
                Items.Add(new ThridPartyLicense("Newtonsoft.Json", "https://raw.githubusercontent.com/JamesNK/Newtonsoft.Json/master/LICENSE.md"));
                Items.Add(new ThridPartyLicense("Plugin.Permissions", "https://raw.githubusercontent.com/jamesmontemagno/PermissionsPlugin/master/LICENSE"));
                Items.Add(new ThridPartyLicense("Rg.Plugins.Popup", "https://github.com/rotorgames/Rg.Plugins.Popup/blob/master/LICENSE.md"));
                Items.Add(new ThridPartyLicense("System.IdentityModel.Tokens.JwT", "https://github.com/AzureAD/azure-activedirectory-identitymodel-extensions-for-dotnet/blob/master/LICENSE.txt"));
                Items.Add(new ThridPartyLicense("System.Numerics.Vectors", "https://github.com/dotnet/corefx/blob/master/LICENSE.TXT"));
                Items.Add(new ThridPartyLicense("AndroidSupportComponents", "https://github.com/xamarin/AndroidSupportComponents/blob/master/LICENSE.md"));
                Items.Add(new ThridPartyLicense("Xamarin.Essentials", "https://github.com/xamarin/Essentials/blob/master/LICENSE"));
                Items.Add(new ThridPartyLicense("Xamarin.Forms", "https://raw.githubusercontent.com/xamarin/Xamarin.Forms/master/LICENSE"));
                Items.Add(new ThridPartyLicense("ZXing.Net.Mobile", "https://github.com/Redth/ZXing.Net.Mobile/blob/master/LICENSE.txt"));

                // The returned task is not awaited, so OnInitialize completes before the labels
                // exist. Exceptions raised inside the lambda are not caught by the surrounding
                // catch.
                BeginInvokeOnMainThreadAsync(() =>
                {
                    //Create a link and set a command to open the url in the users web browser
                    foreach (var thridPartyLicense in Items)
                    {
                        Label licenseLink = new Label
                        {
                            Text = "▪ " + thridPartyLicense.Name
                        };

                        // Each label gets its own recognizer, and CommandParameter carries the
                        // item so OnOpenUrl knows which link to open.
                        licenseLink.GestureRecognizers.Add(new TapGestureRecognizer
                        {
                            Command = OpenUrlCommand,
                            CommandParameter = thridPartyLicense
                        });

                        layout.Children.Add(licenseLink);
                    }
                });
            }
            catch (Exception)
            {
            }

            return Task.CompletedTask;
        }

        public Command<ThridPartyLicense> OpenUrlCommand
        {
            get
            {
                // Every read builds a new Command, so each label receives its own instance.
                return new Command<ThridPartyLicense>(OnOpenUrl);
            }
        }

        public void OnOpenUrl(ThridPartyLicense thridPartyLicense)
        {
            // Device.OpenUri hands the absolute Uri to the platform, which opens it outside the
            // app.
            Device.OpenUri(thridPartyLicense.Hyperlink);
        }

        public ObservableCollection<ThridPartyLicense> Items
        {
            get
            {
                return _items;
            }
            set
            {
                // Replacing the collection does not rebuild the labels; they are created only in
                // OnInitialize from the items present at that time.
                if (Equals(_items, value)) return;
                _items = value;
                OnPropertyChanged(nameof(Items));
            }
        }
    }

    /// <summary>
    /// Pairs a display name with a parsed link for one entry in the list.
    /// </summary>
    public class ThridPartyLicense
    {
        public ThridPartyLicense(string name, string hyperLink)
        {
            Name = name;
            // The Uri(string) constructor throws UriFormatException for a relative or malformed
            // string, so every entry must be an absolute URL.
            Hyperlink = new Uri(hyperLink);
        }

        public String Name { get; set; }
        public Uri Hyperlink { get; set; }
    }
}
