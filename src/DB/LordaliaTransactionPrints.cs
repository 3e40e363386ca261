/*
 * Turns a transaction's type and its success message into a report request. A report number is
 * chosen for each type, and the document number is cut from the message. The tenant's report page
 * is then opened in the system browser with those values and the location code.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace TalriTra.DB
{
    public static class LordaliaTransactionPrints
    {
        public static async Task PrintTransaction(string strType, string strLocCode, string strMessage)
        {
            string strRepData = string.Empty;
            string strReportID = "";
            // The upper-cased type picks the report. Unlisted types leave the report number empty,
            // so nothing is opened. GRN and LPO share report 10.
            switch (strType.ToUpper())
            {
                // PO leaves the document number empty, so the URL carries an empty edoc value.
                case "PO":
                    strReportID = "36"; // Purchase Order
                    break;
                case "GRN":
                    strReportID = "10"; // Goods Received Voucher
                    // The document number is the text after the first marker, up to any second
                    // marker. For "Saved. GRN No G12 ", piece 1 trimmed is "G12". The message must
                    // contain the marker, or indexing piece 1 throws.
                    strRepData = strMessage.Split(new string[] { "GRN No " }, StringSplitOptions.None)[1].Trim(); ;
                    break;
                case "PRN":
                    strReportID = "11"; //Purchase Return
                    strRepData = strMessage.Split(new string[] { "Successfully." }, StringSplitOptions.None)[1].Trim();
                    break;
                case "TOUT":
                    strReportID = "55"; //Stock Transfer out
                    strRepData = strMessage.Split(new string[] { "Successfully Stock." }, StringSplitOptions.None)[1].Trim();
                    break;
                case "TIN":
                    strReportID = "54"; //Stock Transfer in
                    strRepData = strMessage.Split(new string[] { "Successfully Stock" }, StringSplitOptions.None)[1].Trim();
                    break;
                case "LPO":
                    strReportID = "10"; //Local po - Goods Received Voucher
                    strRepData = strMessage.Split(new string[] { "With GRN No " }, StringSplitOptions.None)[1].Trim();
                    break;
                case "STOCKTAKE":
                    strReportID = "71"; //Stock Take
                    strRepData = strMessage.Split(new string[] { "Stock Take No" }, StringSplitOptions.None)[1].Trim();
                    break;
                default:
                    strReportID = "";
                    break;
            }

            if (!string.IsNullOrWhiteSpace(strReportID))
            {
                // The base URL comes from the tenant info kept in the local database.
                SqliteModel.TenantAPIURLInfo api = LordaliaLocalDB.Instance.GetTenantAPIURLInfo();
                await Browser.OpenAsync(api.TenantURL + "/troperliameop/tropertnirpMail?RepType=" + strReportID.Trim() + "&edoc=" + strRepData.Trim() + "&edoccol=" + strLocCode.Trim(), BrowserLaunchMode.SystemPreferred);
            }
        }
    }
}
