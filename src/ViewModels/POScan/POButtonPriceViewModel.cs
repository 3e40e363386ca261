using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalriTra.ViewModels.POScan
{
    /// <summary>
    /// Works out the bill summary of the received PO lines, as LPOButtonPriceViewModel does for
    /// local purchase lines. Every value is stored as text with two decimals for display.
    /// </summary>
    public class POButtonPriceViewModel : ViewModelBase
    {
        private string _SubTotal;
        public string SubTotal
        {
            get => _SubTotal;
            set { _SubTotal = value; OnPropertyChanged("SubTotal"); }
        }
        private string _SchemeDisc;
        public string SchemeDisc
        {
            get => _SchemeDisc;
            set { _SchemeDisc = value; OnPropertyChanged("SchemeDisc"); }
        }
        private string _FixedDisc;
        public string FixedDisc
        {
            get => _FixedDisc;
            set { _FixedDisc = value; OnPropertyChanged("FixedDisc"); }
        }
        private string _FixedDiscPerc;
        public string FixedDiscPerc
        {
            get => _FixedDiscPerc;
            set { _FixedDiscPerc = value; OnPropertyChanged("FixedDiscPerc"); }
        }
        private string _TaxValue;
        public string TaxValue
        {
            get => _TaxValue;
            set { _TaxValue = value; OnPropertyChanged("TaxValue"); }
        }
        private string _GrandTotal;
        public string GrandTotal
        {
            get => _GrandTotal;
            set { _GrandTotal = value; OnPropertyChanged("GrandTotal"); }
        }

        public POButtonPriceViewModel(ObservableCollection<PODetailModel> lines)
        {
            // Cost price times received quantity.
            SubTotal = lines.Sum(a => a.CostPrice * a.RecQty).ToString("0.00");
            // The free quantity at cost price; shown, not taken off the grand total.
            SchemeDisc = lines.Sum(a => a.FreeQTY * a.CostPrice).ToString("0.00");
            // The percentage discount on ACP, and the flat discount of each line.
            FixedDisc = lines.Sum(a => a.ACP * a.DiscPerc / 100 * a.RecQty).ToString("0.00");
            FixedDiscPerc = lines.Sum(a => a.DiscAmountPerPi).ToString("0.00");
            // Tax and cess on the net unit price: ACP less the percentage discount, less the flat
            // discount spread over the quantity.
            decimal taxValue = lines.Sum(a => a.RecQty == 0 ? 0m : (a.ACP - a.ACP * a.DiscPerc / 100 - a.DiscAmountPerPi / a.RecQty) * a.Tax / 100 * a.RecQty);
            TaxValue = taxValue.ToString("0.00");
            decimal cessTax = lines.Sum(a => a.RecQty == 0 ? 0m : (a.ACP - a.ACP * a.DiscPerc / 100 - a.DiscAmountPerPi / a.RecQty) * a.cessperc / 100 * a.RecQty);
            string sumOfACP = lines.Sum(a => a.ACP * a.RecQty).ToString("0.00");
            GrandTotal = (Convert.ToDecimal(sumOfACP) - Convert.ToDecimal(FixedDisc) - Convert.ToDecimal(FixedDiscPerc) + Convert.ToDecimal(TaxValue) + Convert.ToDecimal(cessTax)).ToString("0.00");
        }
    }
}
