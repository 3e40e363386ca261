using TalriTra.Models.GRNList;
using TalriTra.ViewModels.GRNList;
using TalriTra.ViewModels.Stacking;
using TalriTra.Views.Stacking;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.GRNList
{
    /// <summary>
    /// The GRNs waiting to be stacked; they load each time the page appears, and a tapped GRN
    /// opens its stacking page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GRNListPage : ContentPage
    {
        public GRNListPage(GRNListViewModel model)
        {
            InitializeComponent();
            BindingContext = model;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ((GRNListViewModel)BindingContext).RefreshCommand.Execute(null);
        }

        async void GrnList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            GrnList.SelectedItem = null;
            if (e.Item is GRNListModel grn)
                await Application.Current.MainPage.Navigation.PushModalAsync(new StackingPage(new StackingViewModel(grn.GrnNo)));
        }
    }
}
