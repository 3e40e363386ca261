using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TalriTra.ViewModels.StockTakeNew;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.StockTakeNew
{
    /// <summary>
    /// The counted lines of a stock take with their total, over the stock take page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockTakereportNew : PopupPage
    {
        public StockTakereportNew(StockTakeReportViewModelNew model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        private async void Close_Clicked(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync();
        }
    }
}
