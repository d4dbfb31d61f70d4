/*
 * Model renderer handed out by DroidTableViewRenderer; it passes its arguments to
 * TableViewModelRenderer and adds no behavior of its own.
 */
namespace PRILALIN.Mobile.Platform.Droid.CustomRenderer
{
    using Android.Content;
    using Xamarin.Forms;
    using Xamarin.Forms.Platform.Android;
    using ListView = Android.Widget.ListView;

    public class CustomTableViewModelRenderer : TableViewModelRenderer
    {
        public CustomTableViewModelRenderer(Context context, ListView listView, TableView view) : base(context, listView, view)
        {
        }
    }
}
