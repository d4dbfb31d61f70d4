/*
 * A XAML-compiled page that hands the InfoContactViewModel type to its base page and builds its
 * layout from markup.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileApps.Localization;
using MobileApps.Common.UIBase;
using MobileApps.Common.UI.ViewModels.InfoContact;



namespace MobileApps.Common.UI.Views.InfoContact
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InfoContactPage : BaseContentPage
    {
		public InfoContactPage() : base(typeof(InfoContactViewModel))
        {
            // Loads the controls declared in the XAML; named elements are null before this call.
            InitializeComponent();
        }

        
    }
}
