using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileApps.Common.UI.Views.Generic;
using MobileApps.Localization;
using Xamarin.Forms;

namespace MobileApps.Common.UIBase.WorkFlow
{
    /// <summary>
    /// Leads through the views of every step whose ShallDisplay answers true, in order. Views of a step that is
    /// not required get a skip item. After the last step the main page becomes the page of onFinished. The page
    /// shown before stays (or a loading page) while the first step is looked for.
    /// </summary>
    public class WorkFlowNavigation : NavigationPage
    {
        private readonly List<WorkFlowStep> _steps;
        private readonly Func<Page> _onFinished;
        private int _step = -1;
        private int _view;

        public WorkFlowNavigation(List<WorkFlowStep> steps, Func<Page> onFinished, Page shownBefore = null)
            : base(shownBefore == null || shownBefore is NavigationPage ? new LoadingPage() : shownBefore)
        {
            _steps = steps;
            _onFinished = onFinished;
            // The first step is looked for once this page has become the main page.
            Device.BeginInvokeOnMainThread(async () => await NavigateNext(false));
        }

        public Task NavigateNext(bool animated) => Device.InvokeOnMainThreadAsync(async () =>
        {
            if (_step >= 0 && _view + 1 < _steps[_step].Views.Count)
            {
                await Show(_steps[_step], ++_view, animated);
                return;
            }

            while (++_step < _steps.Count)
            {
                if (await _steps[_step].ShallDisplay())
                {
                    await Show(_steps[_step], _view = 0, animated);
                    return;
                }
            }

            Application.Current.MainPage = _onFinished();
        });

        private async Task Show(WorkFlowStep step, int view, bool animated)
        {
            Page page = step.Views[view];
            if (!step.Required && !page.ToolbarItems.Any(t => t.CommandParameter as string == nameof(WorkFlowStep.Required)))
            {
                page.ToolbarItems.Add(new ToolbarItem
                {
                    Text = (Application.Current as LocalizedApplication)?.Localize("Common.Skip"),
                    CommandParameter = nameof(WorkFlowStep.Required),
                    Command = new Command(async () =>
                    {
                        _view = step.Views.Count;
                        await NavigateNext(false);
                    })
                });
            }

            // The step's page replaces everything before it, so back does not lead into an earlier step.
            await PushAsync(page, animated);
            foreach (Page before in Navigation.NavigationStack.Take(Navigation.NavigationStack.Count - 1).ToList())
            {
                Navigation.RemovePage(before);
            }
        }
    }
}
