/*
 * Shows and edits the label stack held in App.LabelPrintingModel.LabelStackItems. OnInitialize
 * copies the model's items into the bindable Items collection on the main thread, and any property
 * change on an item writes the whole model list to App.AppSettings.LabelStack. OnDisappearing
 * copies Items back into the model, so changes made on this page carry over. DeleteCommand removes
 * an entry from both lists at once, and the print command passes the model's list to the printing
 * page. Header fields for branch, workplace, operator and system are filled once in the
 * constructor.
 */
using MobileApps.Common.Settings;
using MobileApps.Common.UIBase;
using MobileApps.Common.WebAPI;
using MobileApps.Common.WebAPI.Exceptions;
using MobileApps.Localization;
using PRILALIN.HSM.Mobile.Shared.Models;
using PRILALIN.Mobile.Platform.Command;
using PRILALIN.Mobile.Platform.Extensions;
using PRILALIN.RSB.Mobile.Shared.Dto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LabelPrinter.UI.ViewModels.LabelReprinting

{
    public class LabelStackViewModel : BaseViewModel
    {
        #region private member
        private readonly DtoMobileSettings _mobileSettings;
        private string _branch;
        private string _workplace;
        private string _operator;
        private string _system;
        private ObservableCollection<LabelPrinter.Models.ScannedArticleModel> _items = new ObservableCollection<LabelPrinter.Models.ScannedArticleModel>();
        private bool _hasItems;
        /// <summary>
        /// Starts true, so the list reads as refreshing until OnInitialize has copied the items.
        /// </summary>
        private bool _refreshing = true;
        private string _description;
        #endregion

        #region constructor
        /// <summary>
        /// When the application is not an ApplicationBase, all four header fields stay null.
        /// </summary>
        public LabelStackViewModel(DtoMobileSettings mobileSettings)
        {
            _mobileSettings = mobileSettings;

            //Only supported in the 'new' application base
            if (!(Application.Current is ApplicationBase application)) return;

            Branch = $"{application.SharedAppSettings.BranchName} ({(application.SharedAppSettings.BranchNumber)})";

            Workplace = application.SharedAppSettings.Workplace ?? "";
            Operator = application.AuthenticatedUserName ?? "";
            System = ConnectivitySettings.SystemName ?? "";
        }
        #endregion

        #region public methods
        /// <summary>
        /// Items is cleared before copying, so running this again does not duplicate entries.
        /// Refreshing stays true while the copy runs, and Description holds the empty-stack text
        /// until OnAppearing sets the final one.
        /// </summary>
        protected override async Task OnInitialize()
        {
            try
            {
                await BeginInvokeOnMainThreadAsync(() =>
                {
                    Refreshing = true;
                    Description = Localize("Labelstack.NoItemsDesc");

                    Items.Clear();
                    foreach(var item in App.LabelPrintingModel.LabelStackItems)
                    {
                        Items.Add(item);
                        item.PropertyChanged += (sender, e) => App.AppSettings.LabelStack = App.LabelPrintingModel.LabelStackItems;
                    }
                    Refreshing = false;
                });
            }
            catch (Exception ex)
            {
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayCustomAlert("Oh nein...", ex.ToString(), "OK");
                });
            }
        }
    
        public override async Task OnAppearing()
        {
            // Example: three entries in Items give HasItems true and the LabelStack.Description
            // text; an empty stack gives the Labelstack.NoItemsDesc text.
            HasItems = Items.Count > 0;
            Description = HasItems ? Localize("LabelStack.Description") : Localize("Labelstack.NoItemsDesc");
        }

        public override async Task OnDisappearing()
        {
            try
            {
                await BeginInvokeOnMainThreadAsync(() =>
                {
                    // ToList makes a new list, so the model afterwards holds exactly what Items
                    // held but no longer shares a list instance with the page.
                    App.LabelPrintingModel.LabelStackItems = Items.ToList();
                });
            }
            catch (Exception ex)
            {
                await BeginInvokeOnMainThreadAsync(async () =>
                {
                    await Application.Current.MainPage.DisplayCustomAlert("Oh nein...", ex.ToString(), "OK");
                });
            }
        }
        #endregion

        #region properties
        public string Branch
        {
            get => _branch;
            set
            {
                if (string.Equals(_branch, value, StringComparison.Ordinal))
                    return;

                _branch = value;
                OnPropertyChanged();
            }
        }

        public string Workplace
        {
            get => _workplace;
            set
            {
                if (string.Equals(_workplace, value, StringComparison.Ordinal))
                    return;

                _workplace = !string.IsNullOrEmpty(value) ? value : Localize("Default.EmptyWorkplace");
                OnPropertyChanged();
            }
        }

        public string Operator
        {
            get => _operator;
            set
            {
                if (string.Equals(_operator, value, StringComparison.Ordinal))
                    return;

                _operator = value;
                OnPropertyChanged();
            }
        }

        public string System
        {
            get => _system;
            set
            {
                if (string.Equals(_system, value, StringComparison.Ordinal))
                    return;

                _system = value;
                OnPropertyChanged();
            }
        }

        public ObservableCollection<LabelPrinter.Models.ScannedArticleModel> Items
        {
            get => _items;
            set
            {
                if (Equals(_items, value)) return;
                _items = value;
                OnPropertyChanged();
            }
        }

        #region item flags
        public bool HasItems
        {
            get => _hasItems;
            set
            {
                if (_hasItems == value) return;
                _hasItems = value;
                OnPropertyChanged();
            }
        }

        public bool Refreshing
        {
            get => _refreshing;
            set
            {
                if (_refreshing == value) return;
                _refreshing = value;
                OnPropertyChanged();
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;

                _description = value;
                OnPropertyChanged();
            }
        }
        #endregion

        #endregion

        #region commands
        /// <summary>
        /// The command calls RemoveProduct directly; a null parameter is ignored there.
        /// </summary>
        public Command<LabelPrinter.Models.ScannedArticleModel> DeleteCommand => new Command<LabelPrinter.Models.ScannedArticleModel>(RemoveProduct);

        /// <summary>
        /// HasItems is cleared before navigation. The printing page gets the model's list itself,
        /// not a copy of Items, with true as its second argument; the single-scan print path passes
        /// false there.
        /// </summary>
        public ICommand CmdPrtintingLabels => new BlockingCommand(async () =>
        {
            HasItems = false;
            try
            {
               await NavigateNext(new Views.LabelReprinting.PrintingPage(
                    App.LabelPrintingModel.LabelStackItems,
                    true,
                    _mobileSettings));
            }
            catch (MobileAppsException ex)
            {
                await HandleException(ex);
            }
        }, this);
        #endregion

        #region private methods
        /// <summary>
        /// Queues the removal on the main thread from both Items and the model, then recomputes
        /// HasItems from the count left in Items; a null product does nothing.
        /// </summary>
        private void RemoveProduct(LabelPrinter.Models.ScannedArticleModel product)
        {
            if (product != null)
            {
                BeginInvokeOnMainThreadAsync(() =>
                {
                    Items.Remove(product);
                    App.LabelPrintingModel.Remove(product);
                    HasItems = Items.Count > 0;
                });
            }
        }

        /// <summary>
        /// Maps each stack entry to a GtinCopy, with the barcode as Gtin and the amount as Copies;
        /// for example, 12345 with amount 2 becomes Gtin 12345 with 2 copies. All entries are sent
        /// in one PrintLabels call for the current workplace, and an empty stack sends an empty
        /// list.
        /// </summary>
        private async Task<bool> TransmitLabels()
        {
            var repo = new PrintRepository(((ApplicationBase)Application.Current).SharedAppSettings.Workplace);

            var gtinCopies = new List<GtinCopy>();
            App.LabelPrintingModel.LabelStackItems.ForEach(
                l =>
                {
                    gtinCopies.Add(new GtinCopy() { Gtin = l.Barcode, Copies = l.Amount });
                });

            return await repo.PrintLabels(gtinCopies);
            
        }
        #endregion
    }
}
