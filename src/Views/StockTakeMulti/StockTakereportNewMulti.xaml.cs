using System;
using System.ComponentModel;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TalriTra.ViewModels.StockTakeMulti;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.StockTakeMulti
{
    /// <summary>
    /// The lines counted so far in the multi-user stock take, with their total quantity.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockTakereportNewMulti : PopupPage
    {
        public INotifyPropertyChanged Model { get; set; }

        public StockTakereportNewMulti(StockTakeMultiReportViewModelNew model)
        {
            Model = model;
            InitializeComponent();
            BindingContext = Model;
        }

        private async void ClosePopUp(object sender, EventArgs e)
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
    }
}
