/*
 * Shows a popup of transfer-in batches bound to the TIBatchViewModel passed in, and has that view
 * model refresh its data shortly after the popup appears. When a batch is tapped, its fields are
 * copied into a new TransferInModel on the view model, which is broadcast through MessagingCenter
 * before the popup closes itself. Both handlers reach the view model by casting BindingContext
 * back to TIBatchViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using TalriTra.ViewModels;
using System;
using System.ComponentModel;
using TalriTra.ViewModels.TI;
using TalriTra.Models.TI;
using TalriTra.Models;

namespace TalriTra.Views.TI
{
    [SQLite.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TIBatchPop : PopupPage
    {
        #region Data Members

        public INotifyPropertyChanged Model { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();
        #endregion

        #region Constructor

        public TIBatchPop(TIBatchViewModel model)
        {
            Model = model;
            InitializeComponent();
            // The handlers below depend on BindingContext being a TIBatchViewModel; binding any
            // other type makes their casts yield null.
            BindingContext = Model;
        }

        #endregion

        #region OnAppearing
        protected async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                await System.Threading.Tasks.Task.Delay(100);
                (this.BindingContext as TIBatchViewModel).RefreshCommand.Execute(true);
            }
            catch (Exception ex)
            {
            }
        }



        #endregion
        #region Store Select Event
        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {
                TransferInBatch StoreObj = e.ItemData as TransferInBatch;
                TIBatchViewModel context = this.BindingContext as TIBatchViewModel;
                context.SelectedTIBatch = StoreObj;
                // Send Batch selection
                context.TInModelObj = new TransferInModel();
                context.TInModelObj.BatchFlag = StoreObj.BatchFlag;
                context.TInModelObj.SkuCode = StoreObj.SkuCode;
                context.TInModelObj.EanCode = StoreObj.EanCode;
                context.TInModelObj.BatchNo = StoreObj.BatchNo;
                // Source and target names differ here: Type becomes BatchType, Id becomes BatchId
                // and Qoh becomes BatchQty.
                context.TInModelObj.BatchType = StoreObj.Type;
                context.TInModelObj.ExpiryDate = StoreObj.ExpiryDate;
                context.TInModelObj.NoOfDays = StoreObj.NoOfDays;
                context.TInModelObj.BatchId = StoreObj.Id;
                context.TInModelObj.BatchQty = StoreObj.Qoh;
                // Receivers must subscribe with sender type string and message "SendBatchTInData"
                // to get the model; the popup closes only after the send.
                MessagingCenter.Send<string, TransferInModel>("LordaliaTI", "SendBatchTInData", context.TInModelObj);
                await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception ex)
            {
            }
        }

        #endregion
    }
}
