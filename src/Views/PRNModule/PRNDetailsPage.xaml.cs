/*
 * Code-behind for a details page whose controls bind to a PRNDetailsViewModel. The reason and
 * batch combo box handlers copy the chosen item's fields into both the on-screen controls and the
 * view model. The discount handlers derive item discount values from the numbers the user enters.
 * The hardware back button is consumed, so the page is left through the tap handler, which opens
 * the home page modally.
 */
using System;
using TalriTra.ViewModels;
using Xamarin.Forms;
using System.ComponentModel;
using TalriTra.ViewModels.Home;
using TalriTra.Views.Home;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.ComboBox;
using TalriTra.Renderers;
using TalriTra.Models.PRNModel;
using TalriTra.ViewModels.PRNModule;
using Syncfusion.SfNumericTextBox.XForms;

namespace TalriTra.Views.PRNModule
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PRNDetailsPage : ContentPage
    {
        public INotifyPropertyChanged Model { get; set; }
        public PRNDetailsPage(PRNDetailsViewModel model)
        {
            Model = model;
            InitializeComponent();
            
            // Bindings declared in the XAML resolve against the view model passed to the
            // constructor.
            BindingContext = Model;
        }

        protected override async void OnAppearing()
        {
            var model = BindingContext as PRNDetailsViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Returning true marks the back press as handled, so the page stays on screen.
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Each tap builds a new HomePage and view model and pushes them modally over the
            // current main page.
            await Application.Current.MainPage.Navigation.PushModalAsync(new HomePage(new HomePageViewModel()));
        }

        private void ComboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            var bindingContext = BindingContext as PRNDetailsViewModel;
            var selectedValue = e.Value;

            var reason = e.Value as PRNRemarks;
            // A cleared selection, or a value of another type, leaves the combo text and
            // ReasonCode unchanged.
            if (reason == null)
                return;
            comboBox.Text = reason.ReasonDesc;
            bindingContext.ReasonCode = reason.ReasonCode;
        }

        private void BatchNoSelected(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            var bindingContext = BindingContext as PRNDetailsViewModel;
            var selectedValue = e.Value;

            var batchNo = e.Value as PRNBatchNo;
            if (batchNo == null)
                return;
            // Each batch field is written both to its control and to the matching view model
            // property.
            batchDropdown.Text = batchNo.BatchNo;
            bindingContext.BatchNo = batchNo.BatchNo;

            BatchTypeTxt.Text = batchNo.Type;
            bindingContext.Type = batchNo.Type;

            BatchQtyTxt.Value = batchNo.BatchQTY;
            bindingContext.BatchQTY = batchNo.BatchQTY;

            ExpiryTxt.Text = batchNo.Expirydate;
            bindingContext.Expirydate = batchNo.Expirydate;

            NoOfdaysTxt.Value = batchNo.NoOfDays;
            bindingContext.NoOfDays = batchNo.NoOfDays;
        }

        private void DiscPercentage(object sender, EventArgs e)
        {
            try
            {
                var bindingContext = BindingContext as PRNDetailsViewModel;
                var discPercentage =Convert.ToDecimal(DiscPerTxt.Value);
                // The discount amount is a percentage of ACP: 10 percent with an ACP of 250 gives
                // 10 * 250 / 100 = 25. If the conversion throws, the amount field keeps its
                // previous value.
                DiscItemValTxt.Value = discPercentage * bindingContext.ACP / 100;
            }
            catch (Exception ex)
            {
            }
        }

        private void DiscPerPcComplete(object sender, EventArgs e)
        {
            try
            {
                var bindingContext = BindingContext as PRNDetailsViewModel;
                var discPerPC = Convert.ToDecimal(DiscPerPCTxt.Value);
                // The per-piece discount is copied unchanged into the per-item value field.
                DiscPerItemVal.Value = discPerPC;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
