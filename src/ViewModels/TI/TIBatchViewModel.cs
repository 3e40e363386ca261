/*
 * Turns the transfer-in rows handed to the constructor into a bindable list of batches. Nothing is
 * loaded at construction: BatchItems starts empty and is filled only when RefreshCommand runs, so
 * the view must execute that command to show the batches.
 */
using TalriTra.Models.TI;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace TalriTra.ViewModels.TI
{
    /// <summary>
    /// The batches of one transfer-in item: the item's rows of the transfer, one a batch.
    /// </summary>
    public class TIBatchViewModel : ViewModelBase
    {
        private ObservableCollection<TransferInBatch> batchItems;
        private TransferInBatch selectedTIBatch;
        private TransferInModel _TInModelObj;

        public ObservableCollection<TransferInBatch> BatchItems
        {
            get { return batchItems; }
            set
            {
                // A null assignment is ignored, so BatchItems is never null once the constructor
                // has set it, and bindings keep their last list.
                if (value != null)
                {
                    batchItems = value;
                    OnPropertyChanged("BatchItems");
                }
            }
        }

        public TransferInBatch SelectedTIBatch
        {
            get { return selectedTIBatch; }
            set
            {
                selectedTIBatch = value;
                OnPropertyChanged("SelectedTIBatch");
            }
        }

        public TransferInModel TInModelObj
        {
            get { return _TInModelObj; }
            set
            {
                _TInModelObj = value;
                OnPropertyChanged("TInModelObj");
            }
        }

        public Command RefreshCommand { get; set; }

        public TIBatchViewModel(List<TransferInModel> rows)
        {
            BatchItems = new ObservableCollection<TransferInBatch>();
            // The lambda captures the rows list itself, so each refresh reads its current contents
            // and builds a fresh collection instead of updating the old one.
            RefreshCommand = new Command(() =>
            {
                // Fields map one to one except BatchType to Type and BatchId to Id; an empty rows
                // list gives an empty BatchItems.
                BatchItems = new ObservableCollection<TransferInBatch>(rows.Select(row => new TransferInBatch
                {
                    SkuCode = row.SkuCode,
                    BatchFlag = row.BatchFlag,
                    BatchNo = row.BatchNo,
                    EanCode = row.EanCode,
                    Qoh = row.Qoh,
                    Type = row.BatchType,
                    BatchQty = row.BatchQty,
                    ExpiryDate = row.ExpiryDate,
                    MultiPriceId = row.MultiPriceId,
                    Id = row.BatchId,
                    NoOfDays = row.NoOfDays
                }));
            });
        }
    }
}
