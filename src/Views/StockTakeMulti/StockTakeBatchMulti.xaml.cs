/*
 * Shows a popup list of batches for one stock-take item and hands the tapped batch to any
 * listener. The constructor stores the given batch view model and binds the page to it, and
 * OnAppearing asks that view model to refresh. Tapping a row merges the item details held in
 * TOutModelObjBatchOld with the tapped batch's fields into a new StockModelBatch. That object is
 * broadcast through MessagingCenter, and then the popup closes itself.
 */
using TalriTra.Models.StockTake;
using TalriTra.Helpers;
using Rg.Plugins.Popup.Services;
using Syncfusion.ListView.XForms;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Xamarin.Essentials;
using TalriTra.ViewModels;
using TalriTra.ViewModels.StockTakeMulti;
using Newtonsoft.Json;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Animations;

namespace TalriTra.Views.StockTakeMulti
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [SQLite.Preserve(AllMembers = true)]
    public partial class StockTakeBatchMulti : PopupPage
    {
        public INotifyPropertyChanged Model { get; set; }

        private Popup_ViewModel pv = new Popup_ViewModel();
        
        
        /// <summary>
        /// The model must be a StockTakeMultiBatchViewModel, because both OnAppearing and
        /// SelectedStoreItem cast the binding context back to that type.
        /// </summary>
        public StockTakeBatchMulti(StockTakeMultiBatchViewModel model)
        {
            AuditController.AuditLog("MultiStockTake", "Multi Stock Take Batch Pop Up Opened ");
            Model = model;
            InitializeComponent();
            this.BindingContext =  Model;
           
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // Waits 100 ms after the base call, then runs RefreshCommand with true; any
                // exception in this sequence is caught and dropped.
                await Task.Delay(100);
                (this.BindingContext as StockTakeMultiBatchViewModel).RefreshCommand.Execute(true);
            }
            catch(Exception ex)
            {
            }
            
        }

        public async void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            try
            {

                var SelectedItem_1 = e.ItemData as TalriTra.Models.StockTake.StockBatchdata;

                var _model = this.BindingContext as StockTakeMultiBatchViewModel;
                _model.SelectedBillItem = SelectedItem_1;
                // A fresh StockModelBatch is built on each tap, so listeners never get the object
                // sent for an earlier selection.
                _model.TOutModelObjBatch = new StockModelBatch();
                
               _model.TOutModelObjBatch.SkuCode = _model.TOutModelObjBatchOld.SkuCode;
                 _model.TOutModelObjBatch.SkuLongName = _model.TOutModelObjBatchOld.SkuLongName;
                _model.TOutModelObjBatch.EanCode = _model.TOutModelObjBatchOld.EanCode;
                  _model.TOutModelObjBatch.HSNCode = _model.TOutModelObjBatchOld.HSNCode;
                      _model.TOutModelObjBatch.MultipriceId = _model.TOutModelObjBatchOld.MultipriceId;
                     _model.TOutModelObjBatch.Qoh = _model.TOutModelObjBatchOld.Qoh;
                _model.TOutModelObjBatch.BatchFlag = SelectedItem_1.BatchFlag;
                // Replaces the SkuCode copied from TOutModelObjBatchOld above, so the tapped
                // batch's SKuCode is the one sent.
                _model.TOutModelObjBatch.SkuCode = SelectedItem_1.SKuCode;
                _model.TOutModelObjBatch.BatchNo = SelectedItem_1.BatchNo;
                _model.TOutModelObjBatch.BatchType = SelectedItem_1.Type;
                _model.TOutModelObjBatch.ExpiryDate = SelectedItem_1.Expirydate;
                _model.TOutModelObjBatch.NoOfDays = SelectedItem_1.NoOfDays;
                _model.TOutModelObjBatch.BatchId = SelectedItem_1.Id;
                _model.TOutModelObjBatch.BatchQty = SelectedItem_1.Qoh;
                                // Only subscribers registered for this string sender and the
                                // message name "SendBatchStocktData" receive the batch.
                                MessagingCenter.Send<string, StockModelBatch>("LordaliaStockTake", "SendBatchStocktData", _model.TOutModelObjBatch);
                AuditController.AuditLog("MultiStockTake", "SelectedStoreItem Method and SkuLongName " + _model.TOutModelObjBatch.SkuLongName);
                await PopupNavigation.Instance.PopAsync(true);

            }
            catch(Exception ex1)
            {
                // Reached if a cast yields null or any step above throws; the popup then stays
                // open because PopAsync is skipped.
                AuditController.AuditLog("MultiStockTake", "SelectedStoreItem Method and Sending Batch Data Message Center " + ex1.Message);
            }
        }

    }
}
