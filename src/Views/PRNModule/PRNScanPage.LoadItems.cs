/*
 * Loads the PRN rows held by the local database singleton into the page's view model. Each row is
 * copied field by field into a new PRNSkucodelist inside an ObservableCollection. The item count
 * is set before the copy and the collection is assigned after it. Only then is PRNDelete called on
 * the local database. Any exception is caught and ignored, so the steps after it are skipped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TalriTra.DB;
using TalriTra.Models.PRNModel;
using TalriTra.Renderers;
using TalriTra.ViewModels.PRNModule;
using Syncfusion.SfBusyIndicator.XForms;

namespace TalriTra.Views.PRNModule
{
    public partial class PRNScanPage : ContentPage
    {
        async Task LoadItems(bool showActivityIndicator)
        {
            try
            {
                // If the binding context is not a PRNScanViewModel, this is null and the access on
                // the next use throws. The catch then ends the method before the collection is set
                // or PRNDelete runs.
                PRNScanViewModel PRNScanDataList = BindingContext as PRNScanViewModel;
               var paraitems = LordaliaLocalDB.Instance.GetPRNLocalData();
                PRNScanDataList.ItemCount = paraitems.Count();
                PRNSkucodelist hub;
                // The collection is filled completely before it is assigned, so the view model's
                // property receives a full collection in a single set.
                ObservableCollection<PRNSkucodelist> myPRNData = new ObservableCollection<PRNSkucodelist>();
                foreach (var item in paraitems)
                {
                    hub = new PRNSkucodelist();

                    hub.Qoh = item.Qoh;
                    hub.CGSTPerc = item.CGSTPerc;
                    hub.SGSTPerc = item.SGSTPerc;
                    hub.CessPerc = item.CessPerc;
                    hub.IGSTPerc = item.IGSTPerc;
                    hub.SkuLongName = item.SkuLongName;
                    hub.SkuCode = item.SkuCode;
                    hub.AllowDecimal = item.AllowDecimal;
                    hub.ACP = item.ACP;
                    hub.CostPrice = item.CostPrice;
                    hub.MRP = item.MRP;
                    hub.SalePrice = item.SalePrice;
                    hub.taxcode = item.taxcode;
                    hub.EanCode = item.EanCode;
                    hub.HSNCode = item.HSNCode;
                    hub.TaxPerc = item.TaxPerc;
                    hub.BatchFlag = item.BatchFlag;
                    hub.QTY = item.QTY;
                    hub.DiscPerc = item.DiscPerc;
                    hub.DiscPerPC = item.DiscPerPC;
                    hub.BatchNo = item.BatchNo;
                    hub.Expirydate = item.Expirydate;
                    hub.BatchQTY = item.BatchQTY;
                    hub.BatchQTY = item.BatchQTY;
                    hub.Type = item.Type;
                    hub.Type = item.Type;
                    hub.NoOfDays = item.NoOfDays;
                    hub.EanCode = item.EanCode;
                    hub.ReasonCode = item.ReasonCode;
                    hub.ReasonDesc = item.ReasonDesc;
                    myPRNData.Add(hub);
                }


                PRNScanDataList.PRNScanData = myPRNData;
                // This runs only once the copied collection has been handed to the view model; a
                // failure anywhere above skips it.
                LordaliaLocalDB.Instance.PRNDelete();
            }
            catch (Exception)
            {
            }
        }
    }
}
