using System;
using TalriTra.ViewModels.POList;
using TalriTra.ViewModels.POScan;
using TalriTra.Views.POScan;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.POList
{
    /// <summary>
    /// The location's open purchase orders; they load each time the page appears, and a tapped
    /// order opens its scan page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class POListPage : ContentPage
    {
        public POListPage(POListViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((POListViewModel)BindingContext).RefreshCommand.Execute(null);
        }

        async void PoList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            PoList.SelectedItem = null;
            if (e.Item is POAPIModel po)
                await Application.Current.MainPage.Navigation.PushModalAsync(new POScanPage(new POScanViewModel(po.PONO, po.Vendorcode)));
        }
    }
}
