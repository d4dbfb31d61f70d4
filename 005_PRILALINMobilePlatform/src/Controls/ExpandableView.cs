/*
 * Collapsible view that places Summary and Details in a private StackLayout. Any change to
 * Summary, Details or IsExpanded rebuilds that layout through OnViewChanged, which also sets
 * Details.IsVisible from IsExpanded. A tap anywhere on the view flips IsExpanded. Because that
 * property binds two-way by default, the new state also reaches a bound source.
 */
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    /// <summary>
    /// Shows Summary always and Details below it only while expanded; a tap on the view expands
    /// or collapses it.
    /// </summary>
    public class ExpandableView : ContentView
    {
        public static readonly BindableProperty SummaryProperty =
            BindableProperty.Create(nameof(Summary), typeof(View), typeof(ExpandableView), propertyChanged: OnViewChanged);

        public static readonly BindableProperty DetailsProperty =
            BindableProperty.Create(nameof(Details), typeof(View), typeof(ExpandableView), propertyChanged: OnViewChanged);

        public static readonly BindableProperty IsExpandedProperty =
            BindableProperty.Create(nameof(IsExpanded), typeof(bool), typeof(ExpandableView), false, BindingMode.TwoWay, propertyChanged: OnViewChanged);

        private readonly StackLayout _layout = new StackLayout();

        public ExpandableView()
        {
            Content = _layout;
            // Each tap changes the value, so the IsExpanded setter always triggers OnViewChanged
            // and nothing else has to refresh.
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Xamarin.Forms.Command(() => IsExpanded = !IsExpanded) });
        }

        public View Summary
        {
            get => (View)GetValue(SummaryProperty);
            set => SetValue(SummaryProperty, value);
        }

        public View Details
        {
            get => (View)GetValue(DetailsProperty);
            set => SetValue(DetailsProperty, value);
        }

        public bool IsExpanded
        {
            get => (bool)GetValue(IsExpandedProperty);
            set => SetValue(IsExpandedProperty, value);
        }

        /// <summary>
        /// Rebuilds from scratch on every change, so Summary always sits above Details. A null view
        /// is left out. Setting IsVisible changes the Details view object itself, not a copy.
        /// </summary>
        private static void OnViewChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ExpandableView)bindable;
            view._layout.Children.Clear();
            if (view.Summary != null)
                view._layout.Children.Add(view.Summary);
            if (view.Details != null)
            {
                view.Details.IsVisible = view.IsExpanded;
                view._layout.Children.Add(view.Details);
            }
        }
    }
}
