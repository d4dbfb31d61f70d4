using System.Linq;
using Xamarin.Forms;

namespace PRILALIN.Mobile.Platform.Validators
{
    /// <summary>
    /// For an Entry's TextChanged trigger: keeps only the digits of the text, at most MaxLength of
    /// them.
    /// </summary>
    public class IntegerValidationTriggerAction : TriggerAction<Entry>
    {
        public int MaxLength { get; set; } = int.MaxValue;

        protected override void Invoke(Entry entry)
        {
            if (entry.Text == null)
                return;
            string digits = new string(entry.Text.Where(char.IsDigit).Take(MaxLength).ToArray());
            if (digits != entry.Text)
                entry.Text = digits;
        }
    }
}
