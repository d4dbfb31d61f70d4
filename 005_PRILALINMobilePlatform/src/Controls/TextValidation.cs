/*
 * Defines a holder for a validation delegate that checks text and can report an error message
 * through a ref parameter.
 */
using PRILALIN.Mobile.FontAwesome;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRILALIN.Mobile.Platform.Controls
{
    public class TextValidation
    {
        public readonly Validate ValidateText;

        public TextValidation(Validate validate)
        {
            ValidateText = validate;
        }

        public delegate bool Validate(string text, ref string errorText);
    }
}
