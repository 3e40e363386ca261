/*
 * Popup listing the batches of one stock take item. When it appears it refreshes its view model. A
 * tapped batch is combined with the item's details into a StockModelBatch and broadcast through
 * MessagingCenter to whichever page subscribes.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using TalriTra.Models.StockTake;
using TalriTra.ViewModels.StockTakeNew;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.StockTake
{
    /// <summary>
    /// Batch picker of the stock take: a tapped batch is counted on the stock take page, which
    /// closes this popup.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockTakeBatch : PopupPage
    {
        public INotifyPropertyChanged Model { get; set; }

        public StockTakeBatch(StockTakeBatchViewModel model)
        {
            Model = model;
            InitializeComponent();
            this.BindingContext = Model;
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The refresh runs 100 ms after the popup appears, with true as the command parameter.
            await Task.Delay(100);
            (this.BindingContext as StockTakeBatchViewModel).RefreshCommand.Execute(true);
        }

        public void SelectedStoreItem(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            var selected = e.ItemData as StockBatchdata;
            var _model = this.BindingContext as StockTakeBatchViewModel;
            _model.SelectedBillItem = selected;
            // Item fields come from TOutModelObjBatchOld and batch fields from the tapped batch;
            // the batch's Qoh becomes BatchQty, while Qoh stays the item's.
            _model.TOutModelObjBatch = new StockModelBatch
            {
                SkuLongName = _model.TOutModelObjBatchOld.SkuLongName,
                EanCode = _model.TOutModelObjBatchOld.EanCode,
                HSNCode = _model.TOutModelObjBatchOld.HSNCode,
                MultipriceId = _model.TOutModelObjBatchOld.MultipriceId,
                Qoh = _model.TOutModelObjBatchOld.Qoh,
                BatchFlag = selected.BatchFlag,
                SkuCode = selected.SKuCode,
                BatchNo = selected.BatchNo,
                BatchType = selected.Type,
                ExpiryDate = selected.Expirydate,
                NoOfDays = selected.NoOfDays,
                BatchId = selected.Id,
                BatchQty = selected.Qoh,
            };
            // Only subscribers to message SendBatchToutData with sender type string and a
            // StockModelBatch argument receive it; the sender value is the string LordaliaTO.
            MessagingCenter.Send<string, StockModelBatch>("LordaliaTO", "SendBatchToutData", _model.TOutModelObjBatch);
        }
    }
}
