/*
 * Registers a table view renderer for NoSeparatorTableView that differs from the stock renderer
 * only in the model renderer it supplies.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(PRILALIN.Mobile.Platform.Controls.NoSeparatorTableView), typeof(PRILALIN.Mobile.Platform.Droid.CustomRenderer.DroidTableViewRenderer))]

namespace PRILALIN.Mobile.Platform.Droid.CustomRenderer
{
    using Android.Content;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using ListView = Android.Widget.ListView;

    public class DroidTableViewRenderer : TableViewRenderer
    {
        public DroidTableViewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The base renderer calls this to build the model for the Android ListView; the renderer's
        /// own Context is passed on to the custom model renderer.
        /// </summary>
        protected override TableViewModelRenderer GetModelRenderer(ListView listView, TableView view)
        {
            return new CustomTableViewModelRenderer(this.Context, listView, view);
        }
    }
}
