/*
 * A popup page that shows the bound view model's indent list and refreshes it shortly after
 * appearing. Tapping an entry broadcasts that entry's indent number through MessagingCenter, then
 * closes the popup. Exceptions in both handlers are caught and ignored.
 */
using Rg.Plugins.Popup.Services;
using System;

using System.ComponentModel;

using Syncfusion.ListView.XForms;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalriTra.ViewModels.TOWithIndent;
using TalriTra.ViewModels;
using Rg.Plugins.Popup.Pages;
using System.Threading.Tasks;
using TalriTra.Models.TO;

namespace TalriTra.Views.TOWithIndent
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [SQLite.Preserve(AllMembers = true)]
    public partial class TOWithIndentNoListPop : PopupPage
    {
        public INotifyPropertyChanged Model { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();

        public TOWithIndentNoListPop(TOWithIndentNoListViewModel model)
        {   
            // Model is assigned before InitializeComponent, and BindingContext is set only
            // afterward.
            Model = model;
            InitializeComponent();
            BindingContext = Model;
            
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // RefreshCommand runs 100 ms after the base appearance logic has finished.
                await Task.Delay(100);
                (BindingContext as TOWithIndentNoListViewModel).RefreshCommand.Execute(true);
            }
            catch(Exception ex)
            {

            }
        }
        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                ToutIndentNo item = e.ItemData as ToutIndentNo;
                var this_model = BindingContext;
                // Subscribers receive IndentNo only if they subscribe with a string sender type
                // and the same "IndentListItems" message name.
                MessagingCenter.Send<string, string>("LordaliaTO", "IndentListItems", item.IndentNo);                
                // The popup closes with animation only after the message has been sent.
                await PopupNavigation.Instance.PopAsync(true);
                
            }
            catch(Exception ex)
            {

            }

        }

    }
}
