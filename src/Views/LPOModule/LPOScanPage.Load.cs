/*
 * Loads locally stored LPO item rows into the scan page's view model. GetData reads the rows off
 * the UI thread and sets the item count. It then copies each row field by field into a new display
 * collection, assigns that collection to LPOScanData, and finally calls LPODelete on the same
 * local database instance. An exception at any step is caught, and the steps after it are skipped.
 */
using Newtonsoft.Json;
using TalriTra.DB;
using TalriTra.Models.LPOModel;
using TalriTra.Renderers;
using TalriTra.SqliteModel;
using TalriTra.ViewModels;
using TalriTra.ViewModels.LPOModule;
using Syncfusion.SfBusyIndicator.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace TalriTra.Views.LPOModule
{
    public partial class LPOScanPage : ContentPage
    {
        public LPOScanPage()
        {
            InitializeComponent();
        }
        private async Task GetData()
        {
            try
            {
                // The page's BindingContext must already hold an LPOScanViewModel, because the
                // count and data assignments below go through this reference.
                LPOScanViewModel LPOViewModel = this.BindingContext as LPOScanViewModel;
                // Task.Run moves the local database read onto a thread-pool thread so the page
                // stays responsive, and execution resumes here with the full list.
                List<LPOSqlModelLocal> LPOModelList = await Task.Run(() => LordaliaLocalDB.Instance.GetLPOLocalData());
                // The count is taken from the rows as read, so 5 stored rows give an ItemCount of
                // 5.
                LPOViewModel.ItemCount = LPOModelList.Count();
                ObservableCollection<LPOSkucodelist> mDataSource = new ObservableCollection<LPOSkucodelist>();
                foreach (var item in LPOModelList)
                {
                    // Each row gets its own display object, so the collection holds copies rather
                    // than the database objects themselves.
                    LPOSkucodelist LPOSk = new LPOSkucodelist();                   
                    LPOSk.LocCode = item.LocCode;
                    LPOSk.CGSTPerc = item.CGSTPerc;
                    LPOSk.SGSTPerc = item.SGSTPerc;
                    LPOSk.CessPerc = item.CessPerc;
                    LPOSk.IGSTPerc = item.IGSTPerc;
                    LPOSk.SkuLongName = item.SkuLongName;
                    LPOSk.SkuCode = item.SkuCode;
                    LPOSk.AllowDecimal = item.AllowDecimal;
                    LPOSk.ACP = item.ACP;
                    LPOSk.CostPrice = item.CostPrice;
                    LPOSk.MRP = item.MRP;
                    LPOSk.SalePrice = item.SalePrice;
                    LPOSk.TaxCode = item.TaxCode;
                    LPOSk.EanCode = item.EanCode;
                    LPOSk.HSNCode = item.HSNCode;
                    LPOSk.TaxPerc = item.TaxPerc;
                    LPOSk.BatchFlag = item.BatchFlag;
                    LPOSk.Type = item.Type;
                    LPOSk.MinimumExpiryDays = item.MinimumExpiryDays;
                    LPOSk.NoOfDays = item.NoOfDays;
                    LPOSk.Threshold = item.Threshold;
                    LPOSk.QTY = item.QTY;
                    LPOSk.FreeQTY = item.FreeQTY;
                    LPOSk.DiscPerc = item.DiscPerc;
                    LPOSk.DiscPerPC = item.DiscPerPC;
                    LPOSk.BatchNo = item.BatchNo;
                    LPOSk.Expirydate = item.Expirydate;
                    LPOSk.ManfactureDate = item.ManfactureDate;
                    LPOSk.Threshold = item.Threshold;
                    mDataSource.Add(LPOSk);
                }
                // The finished collection is assigned in one step instead of being filled item by
                // item through the bound property.
                LPOViewModel.LPOScanData = mDataSource;
                // This is called only after the copy has been assigned, so the view model already
                // holds the items whatever LPODelete removes from the local store.
                LordaliaLocalDB.Instance.LPODelete();
            }
            catch (Exception ex)
            {

            }
        }
    }
}
