using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Controls
{
    /// <summary>
    /// Entry checked by its TextValidation when the form is validated.
    /// </summary>
    public class ValidationEntry : ExtendedEntry
    {
        public static readonly BindableProperty TextValidationProperty =
            BindableProperty.Create(nameof(TextValidation), typeof(TextValidation), typeof(ValidationEntry));

        private string _placeholder;

        public TextValidation TextValidation
        {
            get => (TextValidation)GetValue(TextValidationProperty);
            set => SetValue(TextValidationProperty, value);
        }

        /// <summary>
        /// Runs the validation. Invalid text turns red and the error text replaces the placeholder;
        /// valid text restores both.
        /// </summary>
        public bool Validate()
        {
            string errorText = null;
            bool valid = TextValidation == null || TextValidation.ValidateText(Text, ref errorText);
            if (valid)
            {
                TextColor = Color.Default;
                PlaceholderColor = Color.Default;
                if (_placeholder != null)
                    Placeholder = _placeholder;
            }
            else
            {
                _placeholder = _placeholder ?? Placeholder;
                TextColor = Color.Red;
                PlaceholderColor = Color.Red;
                Placeholder = errorText;
            }
            return valid;
        }
    }
}
