/*
 * Shows a popup with a title, a message, an accept button, an optional cancel button and optional
 * extra buttons, and lets a caller await which one was pressed. ShowDialog pushes the page onto
 * the popup stack and then blocks a thread-pool thread on an auto-reset wait handle. Each button
 * handler stores a result string in DialogResult and then sets that handle, which releases the
 * awaiting caller. Accept yields "true", cancel yields "false", and an extra button yields its own
 * text.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PRILALIN.Mobile.Platform.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PromptDialog : PopupPage
    {
        /// <summary>
        /// These are the result strings ShowDialog returns; an extra button whose text is "true" or
        /// "false" cannot be told apart from accept or cancel.
        /// </summary>
        public static string AcceptResult = "true";
        public static string CancelResult = "false";

        private readonly EventWaitHandle _waitHandle;
        private string _dialogTitle;
        private string _message;
        public StackOrientation ButtonOrientation { get; set; } = StackOrientation.Horizontal;
        /// <summary>
        /// Starts as the cancel result, so a dialog released without any button choice reports
        /// "false".
        /// </summary>
        internal string DialogResult = CancelResult;

        private PromptDialog()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;
            // Starts unsignalled so ShowDialog waits; auto-reset releases one waiter per Set.
            _waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            // The static defaults are read only here, so changing them affects dialogs built
            // afterwards, not existing ones.
            TitleBackgroundColor = DialogTitleBackgroundColorDefault ?? Color.DarkBlue;
            TitleTextColor = DialogTitleColorDefault ?? Color.White;
        }

        public PromptDialog(string title, string message, string accept) :
            this(title, message, accept, null)
        {

        }

        public PromptDialog(string title, string message, string accept, string cancel) :
            this(title, message, accept, cancel, null)
        {
        }

        public PromptDialog(string title, string message, string accept, string cancel, params string[] additionalButtons) :
            this()
        {
            DialogTitle = title;
            // Whitespace-only button text is stored as null.
            Accept = string.IsNullOrWhiteSpace(accept) ? null : accept;
            Cancel = string.IsNullOrWhiteSpace(cancel) ? null : cancel;
            HasSecondaryButton = !string.IsNullOrWhiteSpace(cancel);
            Message = message;
            // Accept, Cancel and HasSecondaryButton are set after InitializeComponent, so their bindings are told.
            OnPropertyChanged(nameof(Accept));
            OnPropertyChanged(nameof(Cancel));
            OnPropertyChanged(nameof(HasSecondaryButton));
            // Any extra buttons switch the button layout to vertical.
            if (additionalButtons != null && additionalButtons.Length != 0)
            {
                ButtonOrientation = StackOrientation.Vertical;
                // Reversing and inserting each at index 0 keeps the given order ahead of the
                // existing children: for ["A","B"], B is inserted, then A before it, giving A, B,
                // then the existing buttons.
                foreach (string buttonText in additionalButtons.Reverse())
                {
                    buttonStack.Children.Insert(0, new StackLayout
                    {
                        Orientation=StackOrientation.Horizontal,
                        HorizontalOptions=LayoutOptions.FillAndExpand,
                        Children =
                        {
                            new ButtonSecondary
                            {
                                Text = buttonText,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("Medium"),
                                Command = new Xamarin.Forms.Command<string>(async (string cmd) =>
                                {
                                    // cmd is the CommandParameter, the button's own text, so that
                                    // text becomes the result.
                                    DialogResult = cmd;
                                    await CloseDialog();
                                }),
                                CommandParameter = buttonText
                            }
                        }
                    });
                    buttonStack.Spacing = 5;
                }
            }
        }

        public static System.Nullable<Color> DialogTitleBackgroundColorDefault { get; set; }

        public static System.Nullable<Color> DialogTitleColorDefault { get; set; }

        public Color TitleBackgroundColor { get; private set; }
        public Color TitleTextColor { get; private set; }

        public string DialogTitle
        {
            get => _dialogTitle;
            private set
            {
                _dialogTitle = value;
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get => _message;
            private set
            {
                _message = value;
                OnPropertyChanged();
            }
        }

        public string Cancel { get; private set; }

        public string Accept { get; private set; }

        public bool HasSecondaryButton { get; }

        public bool HasNoSecondaryButton => !HasSecondaryButton;

        private async void OnCancelClicked(object sender, EventArgs e)
        {
            DialogResult = CancelResult;
            await CloseDialog();
        }

        private async void OnAcceptClicked(object sender, EventArgs e)
        {
            DialogResult = "true";
            await CloseDialog();
        }

        private async Task CloseDialog()
        {
            // The handle is set before the popup is removed, so the waiting caller resumes even
            // while removal is still in progress.
            _waitHandle.Set();
            // Remove popup if it is currently shown
            if (PopupNavigation.Instance.PopupStack.Any(d => d.Equals(this)))
            {
                await Navigation.RemovePopupPageAsync(this);
            }
        }

        public async Task<string> ShowDialog()
        {
            // Begin popup, then wait until Set is called.
            await PopupNavigation.Instance.PushAsync(this);
            // Waiting on a pool thread keeps the calling thread free; DialogResult is read only
            // after a handler has set the handle.
            await Task.Run(() => _waitHandle.WaitOne());

            return DialogResult;
        }

        protected override bool OnBackButtonPressed()
        {
            DialogResult = PromptDialog.CancelResult;
            // Only when the base does not consume the back press is the waiter released, with the
            // cancel result; otherwise ShowDialog keeps waiting.
            if (!base.OnBackButtonPressed())
            {
                _waitHandle.Set();
                return false;
            }
            return true;
        }
    }
}
