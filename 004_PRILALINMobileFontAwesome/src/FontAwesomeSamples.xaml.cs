/*
 * Code-behind that builds the XAML-compiled sample view by calling InitializeComponent in its
 * constructor.
 */
namespace PRILALIN.Mobile.FontAwesome {
	using System.Runtime.CompilerServices;

	using Xamarin.Forms;
	using Xamarin.Forms.Internals;
	using Xamarin.Forms.Xaml;

	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class FontAwesomeSamples : ContentView {
		public FontAwesomeSamples ()
		{
			InitializeComponent ();
		}
	}
}
