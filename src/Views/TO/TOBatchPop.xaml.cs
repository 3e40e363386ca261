/*
 * Shows a popup of batches for one item, refreshing its view model shortly after appearing.
 * Tapping a batch builds a new TOutModelBatch from the item fields in TOutModelObjBatchOld plus
 * the tapped batch's fields, then sends it through MessagingCenter and closes the popup.
 * TOutModelObjBatchOld must be set on the view model before a tap.
 */
using System;
using System.Threading.Tasks;
using TalriTra.ViewModels.TO;
using TalriTra.Models.TO;
using TalriTra.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TO
{
    [SQLite.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TOBatchPop : Rg.Plugins.Popup.Pages.PopupPage
    {
        public System.ComponentModel.INotifyPropertyChanged Model { get; set; }
        Popup_ViewModel pv = new Popup_ViewModel();
      
        /// <summary>
        /// Model is set before InitializeComponent, and the page binds to that same view model,
        /// which the handlers below cast back from BindingContext.
        /// </summary>
        public TOBatchPop(TOBatchViewModel model)
        {
            Model = model;
            InitializeComponent();
            this.BindingContext = Model;

        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // The refresh runs after base.OnAppearing and a 100 ms pause, with true as its
                // parameter.
                await Task.Delay(100);
                (this.BindingContext as TOBatchViewModel).RefreshCommand.Execute(true);
            }
            catch (Exception e) { }

        }
        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try { 
            var pass = e.ItemData as ToutBatchdata;
            TOBatchViewModel _vm = this.BindingContext as TOBatchViewModel;
            _vm.SelectedBillItem = pass;
            // Each tap gets a new object, so an instance already sent is not changed by a later
            // tap.
            _vm.TOutModelObjBatch = new TOutModelBatch();
            _vm.TOutModelObjBatch.SkuCode = _vm.TOutModelObjBatchOld.SkuCode;
            _vm.TOutModelObjBatch.SkuLongName = _vm.TOutModelObjBatchOld.SkuLongName;
            _vm.TOutModelObjBatch.EanCode = _vm.TOutModelObjBatchOld.EanCode;
            _vm.TOutModelObjBatch.HSNCode = _vm.TOutModelObjBatchOld.HSNCode;
            _vm.TOutModelObjBatch.MultipriceId = _vm.TOutModelObjBatchOld.MultipriceId;
            _vm.TOutModelObjBatch.Qoh = _vm.TOutModelObjBatchOld.Qoh;
             _vm.TOutModelObjBatch.BatchFlag = pass.BatchFlag;
            // This overwrites the SkuCode copied from the old model, so the tapped batch's code is
            // the one sent.
            _vm.TOutModelObjBatch.SkuCode = pass.SKuCode;
            _vm.TOutModelObjBatch.BatchNo = pass.BatchNo;
            _vm.TOutModelObjBatch.BatchType = pass.Type;
            _vm.TOutModelObjBatch.ExpiryDate = pass.Expirydate;
            _vm.TOutModelObjBatch.NoOfDays = pass.NoOfDays;
            _vm.TOutModelObjBatch.BatchId =pass.Id;
            _vm.TOutModelObjBatch.BatchQty =pass.Qoh;
            // The sender "LordaliaTO" and the message "SendBatchToutData" must match the calling
            // screen's MessagingCenter subscription exactly, or the line is silently dropped.
            Xamarin.Forms.MessagingCenter.Send<string, TOutModelBatch>("LordaliaTO", "SendBatchToutData", _vm.TOutModelObjBatch);
            // The popup closes only after the send; if an earlier step throws, the catch ends the
            // handler and the popup stays open.
            await PopupNavigation.Instance.PopAsync(true);
            }
            catch (Exception e1) { }



        }
    }
}
