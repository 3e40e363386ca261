/*
 * Shows a popup listing SKUs from the given LPOSearchSKUViewModel, filters them as the user types,
 * and sends the tapped SKU to other pages before closing. The constructor sets the model as
 * BindingContext, and the text-change handler reads SkuLoadData from it each time the search text
 * changes. A selection is sent through MessagingCenter with sender "LPO" and message
 * "AdvanceSearchSKU". Exceptions in these handlers are caught and ignored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using TalriTra.Models.LPOModel;
using TalriTra.ViewModels;
using TalriTra.ViewModels.Home;
using TalriTra.ViewModels.LPOModule;
using TalriTra.Views.Home;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.LPOModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LPOScanSKUPage : PopupPage
    {
        public string Loc;
        public List<LPOSkucodelist> LPOSKUListData;

        public INotifyPropertyChanged Model { get; set; }

        private Popup_ViewModel pv = new Popup_ViewModel();

        public LPOScanSKUPage(LPOSearchSKUViewModel model)
        {
            Model = model;
            InitializeComponent();
            // BindingContext is set after InitializeComponent, so the XAML bindings resolve
            // against the passed model, which the filter handler later casts back to
            // LPOSearchSKUViewModel.
            BindingContext = Model;
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await Task.Delay(100);
            }
            catch (Exception)
            {
            }
        }

        protected override async void OnDisappearing()
        {
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
        }

        private async void ClosePopUp(object sender, EventArgs e)
        {
            try
            {
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }

        private void Sku_ListTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                LPOSkucodelist selectedSku = e.ItemData as LPOSkucodelist;
                // Subscribers registered for a string sender and the "AdvanceSearchSKU" message
                // receive the tapped item; if ItemData is not an LPOSkucodelist, null is sent.
                MessagingCenter.Send<string, LPOSkucodelist>("LPO", "AdvanceSearchSKU", selectedSku);
                // PopAsync is not awaited, so the handler returns before the popup finishes
                // closing.
                PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception)
            {
            }
        }

        private void LPOAdvance_PropertyChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                LPOSearchSKUViewModel viewModel = BindingContext as LPOSearchSKUViewModel;
                // The list is copied again from SkuLoadData on every change, so each filter starts
                // from the full set rather than the last result.
                LPOSKUListData = viewModel.SkuLoadData.ToList();
                if (string.IsNullOrEmpty(e.NewTextValue))
                {
                    // Empty or cleared text restores the full list.
                    listView.ItemsSource = LPOSKUListData;
                }
                else
                {
                    string searchText = e.NewTextValue.ToLower();
                    // Matching is a case-insensitive substring test on name, code or EAN; for
                    // example, typing "ab" matches a SkuCode of "XAB1".
                    listView.ItemsSource = LPOSKUListData.Where(sku => sku.SkuLongName.ToLower().Contains(searchText) || sku.SkuCode.ToLower().Contains(searchText) || sku.EanCode.ToLower().Contains(searchText));
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
