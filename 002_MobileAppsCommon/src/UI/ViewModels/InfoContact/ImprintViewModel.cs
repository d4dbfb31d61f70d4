/*
 * Empty view model for the imprint screen; its behaviour comes from BaseViewModel.
 */
using MobileApps.Common.UIBase;
using MobileApps.Localization;

namespace MobileApps.Common.UI.ViewModels.InfoContact
{
    public class ImprintViewModel : BaseViewModel
    {

        public ImprintViewModel()
        {
        }

    }
}
