/*
 * A Xamarin.Forms view that holds the look of a shaded overlay with a window in it: a background
 * color and opacity, and four padding lengths around the window. Two read-only sizes are computed
 * from opposite paddings as shares of a 100-star total. Changing a padding raises change notices
 * for itself and for the computed size that reads it. Left and right drive WindowSizeVertical; top
 * and bottom drive WindowSizeHorizontal.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRILALIN.Mobile.Platform.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannerOverlayShadow : ContentView
    {

        /// <summary>
        /// Defaults to transparent and binds two-way. The callback raises PropertyChanged under the
        /// public property name, which is the name XAML bindings watch.
        /// </summary>
        public static readonly BindableProperty WindowBackgroundColorProperty = BindableProperty.Create("WindowBackgroundColor"
            , typeof(Color), typeof(ScannerOverlayShadow), Color.Transparent, BindingMode.TwoWay, propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayShadow v)
                    v.OnPropertyChanged("WindowBackgroundColor");
            });

        public static readonly BindableProperty WindowBackgroundOpacityProperty = BindableProperty.Create("WindowBackgroundOpacity"
            , typeof(double), typeof(ScannerOverlayShadow), 1.0, BindingMode.TwoWay, propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayShadow v)
                    v.OnPropertyChanged("WindowBackgroundOpacity");
            });

        /// <summary>
        /// WindowSizeVertical has no bindable property of its own. This callback, and the
        /// right-padding one, are its only change notices, so bindings to it would keep stale
        /// values without the second call.
        /// </summary>
        public static readonly BindableProperty WindowPaddingLeftProperty = BindableProperty.Create("WindowPaddingLeft"
            , typeof(GridLength), typeof(ScannerOverlayShadow), new GridLength(1, GridUnitType.Star), BindingMode.TwoWay, propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayShadow v)
                {
                    v.OnPropertyChanged("WindowPaddingLeft");
                    v.OnPropertyChanged("WindowSizeVertical");
                }
            });

        public static readonly BindableProperty WindowPaddingRightProperty = BindableProperty.Create("WindowPaddingRight"
            , typeof(GridLength), typeof(ScannerOverlayShadow), new GridLength(1, GridUnitType.Star), BindingMode.TwoWay, propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayShadow v)
                {
                    v.OnPropertyChanged("WindowPaddingRight");
                    v.OnPropertyChanged("WindowSizeVertical");
                }
            });

        /// <summary>
        /// Top and bottom feed WindowSizeHorizontal the same way left and right feed
        /// WindowSizeVertical.
        /// </summary>
        public static readonly BindableProperty WindowPaddingTopProperty = BindableProperty.Create("WindowPaddingTop"
            , typeof(GridLength), typeof(ScannerOverlayShadow), new GridLength(1, GridUnitType.Star), BindingMode.TwoWay, propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayShadow v)
                {
                    v.OnPropertyChanged("WindowPaddingTop");
                    v.OnPropertyChanged("WindowSizeHorizontal");
                }
            });

        public static readonly BindableProperty WindowPaddingBottomProperty = BindableProperty.Create("WindowPaddingBottom"
            , typeof(GridLength), typeof(ScannerOverlayShadow), new GridLength(1, GridUnitType.Star), BindingMode.TwoWay, propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayShadow v)
                {
                    v.OnPropertyChanged("WindowPaddingBottom");
                    v.OnPropertyChanged("WindowSizeHorizontal");
                }
            });

        public ScannerOverlayShadow()
        {
            // The XAML content must be built here before Content can be given its binding context;
            // Content is not set before this call.
            InitializeComponent();

            // The XAML binds through x:Reference to _parent and does not use this context. Only the
            // content gets it, so bindings placed on the control from outside resolve against the
            // page.
            Content.BindingContext = this;
        }

        public Color WindowBackgroundColor
        {
            get { return (Color)GetValue(WindowBackgroundColorProperty); }
            set { SetValue(WindowBackgroundColorProperty, value); }
        }

        public double WindowBackgroundOpacity
        {
            get { return (double)GetValue(WindowBackgroundOpacityProperty); }
            set { SetValue(WindowBackgroundOpacityProperty, value); }
        }

        public GridLength WindowPaddingLeft
        {
            get { return (GridLength)GetValue(WindowPaddingLeftProperty); }
            set { SetValue(WindowPaddingLeftProperty, value); }
        }

        public GridLength WindowPaddingRight
        {
            get { return (GridLength)GetValue(WindowPaddingRightProperty); }
            set { SetValue(WindowPaddingRightProperty, value); }
        }

        public GridLength WindowPaddingTop
        {
            get { return (GridLength)GetValue(WindowPaddingTopProperty); }
            set { SetValue(WindowPaddingTopProperty, value); }
        }

        public GridLength WindowPaddingBottom
        {
            get { return (GridLength)GetValue(WindowPaddingBottomProperty); }
            set { SetValue(WindowPaddingBottomProperty, value); }
        }

        /// <summary>
        /// Computed on each read from the two horizontal paddings. With the 1* defaults it gives
        /// 98*.
        /// </summary>
        public GridLength WindowSizeVertical { 
            get {
                var pl = (GridLength)GetValue(WindowPaddingLeftProperty);
                var pr = (GridLength)GetValue(WindowPaddingRightProperty);
                // The subtraction only makes sense when both paddings are star lengths. Absolute
                // or Auto padding, or a mix of units, falls through to Auto.
                if (pl.GridUnitType == pr.GridUnitType
                    && pl.GridUnitType == GridUnitType.Star
                )
                {
                    // For example, left 10* and right 15* give 100 - 10 - 15 = 75*, so the window
                    // takes 75 of the 100 star shares. Keep the two paddings at or below 100 stars
                    // in total so this value does not go negative.
                    return new GridLength(100 - pl.Value - pr.Value, pl.GridUnitType);
                }
                // Auto lets the grid size the window from its content when the paddings cannot be
                // read as star shares.
                return GridLength.Auto;
            }
        }

        /// <summary>
        /// Mirrors WindowSizeVertical, using the top and bottom paddings instead.
        /// </summary>
        public GridLength WindowSizeHorizontal
        {
            get {
                var pt = (GridLength)GetValue(WindowPaddingTopProperty);
                var pb = (GridLength)GetValue(WindowPaddingBottomProperty);
                if (pt.GridUnitType == pb.GridUnitType
                    && pt.GridUnitType == GridUnitType.Star
                )
                {
                    // For example, top 20* and bottom 30* give 50*. The same rule applies: their
                    // sum should stay at or below 100.
                    return new GridLength(100 - pt.Value - pb.Value, pt.GridUnitType);
                }
                return GridLength.Auto;
            }
        }
    }
}
