/*
 * Shows a popup listing the batches of one transfer-out item and lets the user pick one. On
 * appearing it runs the view model's RefreshCommand after a short delay. A tapped batch becomes a
 * new ToutIndent built from the SKU fields of TOutModelObjBatchOld plus that batch's number, type,
 * expiry, id and stock. The item is broadcast through MessagingCenter, then the popup closes.
 */
using System;
using TalriTra.Controls;
using TalriTra.Models.TO;
using TalriTra.ViewModels;
using TalriTra.ViewModels.TOWithIndent;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using System.Threading.Tasks;
using TalriTra.Models;

namespace TalriTra.Views.TOWithIndent
{
    [XamlCompilation(XamlCompilationOptions.Compile), SQLite.Preserve(AllMembers = true)]
    public partial class TOWithIndentBatchPop : PopupPage
    {
        public INotifyPropertyChanged Model { get; set; }
        private Popup_ViewModel pv = new Popup_ViewModel();
   
        public TOWithIndentBatchPop(TOWithIndentBatchViewModel model)
        {
            Model = model;
            InitializeComponent();
            // XAML bindings resolve against this view model, and both handlers cast BindingContext
            // back to TOWithIndentBatchViewModel.
            BindingContext = Model;
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Awaiting the delay returns control to the caller before the refresh runs.
                await Task.Delay(100);
                ((TOWithIndentBatchViewModel)BindingContext).RefreshCommand.Execute(true);
            }
            catch (Exception ex)
            {

            }
        }


        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {

            try
            {

                ToutIndentBatchData selectBill;
                // If ItemData is not a ToutIndentBatchData, this is null and the first batch field
                // read throws; the catch swallows it and the popup stays open.
                selectBill = (e.ItemData as ToutIndentBatchData);

                TOWithIndentBatchViewModel vm = (TOWithIndentBatchViewModel)this.BindingContext;
                vm.SelectedBillItem = selectBill;

                // A fresh object is built, so TOutModelObjBatchOld keeps the item's original
                // values.
                vm.TOutModelObjBatch = new ToutIndent();

                vm.TOutModelObjBatch.SKUCode = vm.TOutModelObjBatchOld.SKUCode;
                vm.TOutModelObjBatch.SkuLongName = vm.TOutModelObjBatchOld.SkuLongName;

                vm.TOutModelObjBatch.BatchNo = vm.SelectedBillItem.BatchNo;

                vm.TOutModelObjBatch.EanCode = vm.TOutModelObjBatchOld.EanCode;
                vm.TOutModelObjBatch.HSNCode = vm.TOutModelObjBatchOld.HSNCode;
                vm.TOutModelObjBatch.BatchFlag = vm.TOutModelObjBatchOld.BatchFlag;
                vm.TOutModelObjBatch.QOH = vm.TOutModelObjBatchOld.QOH;
                vm.TOutModelObjBatch.BatchType = vm.SelectedBillItem.Type;
                vm.TOutModelObjBatch.ExpiryDate = vm.SelectedBillItem.Expirydate;
                vm.TOutModelObjBatch.MultipriceId = vm.TOutModelObjBatchOld.MultipriceId;
                vm.TOutModelObjBatch.IndentQty = vm.TOutModelObjBatchOld.IndentQty;
                vm.TOutModelObjBatch.NoOfDays = vm.SelectedBillItem.NoOfDays;

                vm.TOutModelObjBatch.BatchType = selectBill.Type;
                vm.TOutModelObjBatch.ExpiryDate = selectBill.Expirydate;
                vm.TOutModelObjBatch.BatchId = selectBill.Id;
                vm.TOutModelObjBatch.AllowDecimal = vm.TOutModelObjBatchOld.AllowDecimal;
                // The batch's own stock on hand goes to BatchQTY, while QOH above keeps the
                // item-level figure.
                vm.TOutModelObjBatch.BatchQTY = selectBill.Qoh;
                // Subscribers must register for sender type string and this message name to
                // receive the item.
                MessagingCenter.Send<string, ToutIndent>("LordaliaTO", "SendBatchToutIndentData", vm.TOutModelObjBatch);

                // MessagingCenter.Send runs subscribers synchronously, so they have the item
                // before the popup is removed.
                await PopupNavigation.Instance.PopAsync();
            }
            catch (Exception ex)
            {
            }
        }

    }
}
