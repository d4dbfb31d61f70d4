/*
 * Defines a scan-window overlay view whose bindable properties set the window's four paddings, the
 * color, the border type and the border opacity. The view's content binds to the control itself,
 * because the constructor sets it as the content's binding context. Changing a horizontal padding
 * also raises change notice for WindowSizeVertical, and changing a vertical padding does the same
 * for WindowSizeHorizontal. Those two properties are computed on each read and store no value, so
 * this extra notice is the only way bound content learns that they changed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRILALIN.Mobile.Platform.Partials
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ScannerOverlayCorners : ContentView
    {
        /// <summary>
        /// The color defaults to Transparent. Its callback raises PropertyChanged for Color on the
        /// control, which is the object the content's bindings observe.
        /// </summary>
        public static readonly BindableProperty ColorProperty = BindableProperty.Create(nameof(Color), typeof(Color), typeof(ScannerOverlayCorners),
            propertyChanged: (bindable, value, newValue) =>
            {
                // The callback is static and gets the owner as a BindableObject, so the type check
                // is needed before the instance can raise notifications.
                if (bindable is ScannerOverlayCorners element)
                {
                    element.OnPropertyChanged(nameof(Color));
                }
            },
            defaultValue: Color.Transparent,
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The paddings default to one star each, so the window's derived sizes default to 98 star.
        /// </summary>
        public static readonly BindableProperty WindowPaddingLeftProperty = BindableProperty.Create(nameof(WindowPaddingLeft), typeof(GridLength), typeof(ScannerOverlayCorners),
            propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayCorners element)
                {
                    element.OnPropertyChanged(nameof(WindowPaddingLeft));
                    // WindowSizeVertical reads the left and right paddings. Without this notice,
                    // bound content would keep showing the previous window width.
                    element.OnPropertyChanged(nameof(WindowSizeVertical));
                }
            },
            defaultValue: new GridLength(1, GridUnitType.Star),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The right padding is the other input of WindowSizeVertical, so it also raises change
        /// notice for that property.
        /// </summary>
        public static readonly BindableProperty WindowPaddingRightProperty = BindableProperty.Create(nameof(WindowPaddingRight), typeof(GridLength), typeof(ScannerOverlayCorners),
            propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayCorners element)
                {
                    element.OnPropertyChanged(nameof(WindowPaddingRight));
                    element.OnPropertyChanged(nameof(WindowSizeVertical));
                }
            },
            defaultValue: new GridLength(1, GridUnitType.Star),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// The top and bottom paddings are the inputs of WindowSizeHorizontal, not
        /// WindowSizeVertical.
        /// </summary>
        public static readonly BindableProperty WindowPaddingTopProperty = BindableProperty.Create(nameof(WindowPaddingTop), typeof(GridLength), typeof(ScannerOverlayCorners),
            propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayCorners element)
                {
                    element.OnPropertyChanged(nameof(WindowPaddingTop));
                    element.OnPropertyChanged(nameof(WindowSizeHorizontal));
                }
            },
            defaultValue: new GridLength(1, GridUnitType.Star),
            defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty WindowPaddingBottomProperty = BindableProperty.Create(nameof(WindowPaddingBottom), typeof(GridLength), typeof(ScannerOverlayCorners),
            propertyChanged: (bindable, value, newValue) =>
            {
                if (bindable is ScannerOverlayCorners element)
                {
                    element.OnPropertyChanged(nameof(WindowPaddingBottom));
                    element.OnPropertyChanged(nameof(WindowSizeHorizontal));
                }
            },
            defaultValue: new GridLength(1, GridUnitType.Star),
            defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// These two properties have no change callbacks. Their updates reach the content only
        /// through the notice that SetValue raises.
        /// </summary>
        public static readonly BindableProperty BorderTypeProperty = BindableProperty.Create(nameof(BorderType), typeof(BorderType), typeof(ScannerOverlayCorners), defaultValue: BorderType.Fill, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty BorderOpacityProperty = BindableProperty.Create(nameof(BorderOpacity), typeof(double), typeof(ScannerOverlayCorners), defaultValue: 1.0, defaultBindingMode: BindingMode.TwoWay);

        public ScannerOverlayCorners()
        {
            InitializeComponent();

            // The DataTriggers bind BorderType without a Source, so they resolve against this
            // context. Only the content gets it, so bindings set on this control from outside
            // resolve against the page.
            Content.BindingContext = this;
        }

        public Color Color
        {
            get => (Color)GetValue(ColorProperty);
            set => SetValue(ColorProperty, value);
        }

        public GridLength WindowPaddingLeft
        {
            get => (GridLength)GetValue(WindowPaddingLeftProperty);
            set => SetValue(WindowPaddingLeftProperty, value);
        }

        public GridLength WindowPaddingRight
        {
            get => (GridLength)GetValue(WindowPaddingRightProperty);
            set => SetValue(WindowPaddingRightProperty, value);
        }

        public GridLength WindowPaddingTop
        {
            get => (GridLength)GetValue(WindowPaddingTopProperty);
            set => SetValue(WindowPaddingTopProperty, value);
        }

        public GridLength WindowPaddingBottom
        {
            get => (GridLength)GetValue(WindowPaddingBottomProperty);
            set => SetValue(WindowPaddingBottomProperty, value);
        }

        /// <summary>
        /// Gives the share left between the left and right paddings on a scale of 100 stars. For
        /// example, 10* and 15* give 100 − 10 − 15 = 75*.
        /// </summary>
        public GridLength WindowSizeVertical
        {
            get
            {
                var left = (GridLength)GetValue(WindowPaddingLeftProperty);
                var right = (GridLength)GetValue(WindowPaddingRightProperty);
                // The star result is used only when both paddings are star-sized, because star
                // weights cannot be subtracted from pixel values.
                if (left.GridUnitType == right.GridUnitType && left.GridUnitType == GridUnitType.Star)
                {
                    return new GridLength(100.0 - left.Value - right.Value, left.GridUnitType);
                }
                else
                {
                    // Any absolute or Auto padding makes the window size to its content.
                    return GridLength.Auto;
                }
            }
        }

        /// <summary>
        /// Uses the same rule with the top and bottom paddings. For example, 20* and 30* leave 50*.
        /// </summary>
        public GridLength WindowSizeHorizontal
        {
            get
            {
                var top = (GridLength)GetValue(WindowPaddingTopProperty);
                var bottom = (GridLength)GetValue(WindowPaddingBottomProperty);
                // Both paddings must use star units for the subtraction to give a meaningful
                // result.
                if (top.GridUnitType == bottom.GridUnitType && top.GridUnitType == GridUnitType.Star)
                {
                    return new GridLength(100.0 - top.Value - bottom.Value, top.GridUnitType);
                }
                else
                {
                    // If the vertical paddings use mixed units, the window height falls back to
                    // Auto.
                    return GridLength.Auto;
                }
            }
        }

        public BorderType BorderType
        {
            get => (BorderType)GetValue(BorderTypeProperty);
            set => SetValue(BorderTypeProperty, value);
        }

        /// <summary>
        /// Defaults to 1.0 and is passed on unchanged, with no check on its range.
        /// </summary>
        public double BorderOpacity
        {
            get => (double)GetValue(BorderOpacityProperty);
            set => SetValue(BorderOpacityProperty, value);
        }
    }
}
