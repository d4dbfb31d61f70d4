/*
 * Shows the workplace saved in the shared app settings and lets the user continue: inside a
 * workflow to its next step, otherwise back to the root page.
 */
using System;
using System.Threading.Tasks;
using MobileApps.Common.UIBase;
using PRILALIN.Mobile.Platform.Command;
using Xamarin.Forms;

namespace MobileApps.Common.UI.ViewModels.Workplace
{
    public class WorkplaceResultViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts empty, so bindings show nothing until OnAppearing reads the stored value.
        /// </summary>
        private string  _workplace = "";

        public WorkplaceResultViewModel()
        {
	    
        }
	
        public override async Task OnAppearing()
        {
            await base.OnAppearing();
            if (Application.Current is ApplicationBase appBase)
            {
                // Read on every appearance, so a value changed elsewhere is shown when the page
                // comes back.
                Workplace = appBase.SharedAppSettings.Workplace;
            }
        }

        public string Workplace
        {
            get => _workplace;
            set
            {
                if (string.Equals(_workplace, value, StringComparison.Ordinal))
                    return;
                _workplace = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Input.ICommand NextCommand
        {
            get
            {
                return new BlockingCommand(async () =>
                {
		    if(IsInWorkflow){
			await WorkflowNavigateNext();
		    } else {
			await Navigation.PopToRootAsync();
		    }
                },this);
            }
        }

    }
}
