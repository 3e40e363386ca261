/*
 * Works out the price summary of a local purchase order from its SKU lines, all at once in the
 * constructor, and exposes each figure as a string with two decimals that tells bindings when it
 * changes. Each figure is a sum over the lines. The grand total is then built from several of
 * those sums after they have been rounded.
 */
using TalriTra.Models.LPOModel;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace TalriTra.ViewModels.LPOModule
{
    public class LPOButtonPriceViewModel : ViewModelBase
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
        private string _RoundoffValue;
        public string RoundoffValue
        {
            get => _RoundoffValue;
            set { _RoundoffValue = value; OnPropertyChanged("RoundoffValue"); }
        }
        private string _OtherCharges;
        public string OtherCharges
        {
            get => _OtherCharges;
            set { _OtherCharges = value; OnPropertyChanged("OtherCharges"); }
        }
        private string _GrandTotal;
        public string GrandTotal
        {
            get => _GrandTotal;
            set { _GrandTotal = value; OnPropertyChanged("GrandTotal"); }
        }
        #region Constructor
        public LPOButtonPriceViewModel(ObservableCollection<LPOSkucodelist> lpoOtherCharges)
        {
            var header = lpoOtherCharges;
            // Each line adds cost price times ordered quantity.
            SubTotal = header.Sum(a => a.CostPrice * a.QTY).ToString("0.00");

            // Free quantity is valued at cost price, so 3 free units at 12.50 add 37.50.
            SchemeDisc = header.Sum(a => (a.FreeQTY * a.CostPrice)).ToString("0.00");
            // Percentage discount on the ACP amount, for example ACP 100, DiscPerc 10 and QTY 2
            // give 20.
            FixedDisc = header.Sum(a => (a.ACP) * a.DiscPerc / 100 * a.QTY).ToString("0.00");
            // DiscPerPC is summed as a flat amount per line, and the grand total subtracts it as
            // money.
            FixedDiscPerc = header.Sum(a => a.DiscPerPC).ToString("0.00");
            // Tax is charged on the net unit price: ACP, minus its percentage discount, minus
            // DiscPerPC spread over the quantity. Lines with QTY 0 add 0, which also avoids
            // dividing by zero. Example: ACP 100, DiscPerc 10, DiscPerPC 10, QTY 2 and TaxPerc 5
            // give (100 - 10 - 5) * 5% * 2 = 8.50.
            decimal taxValue = header.Sum(a => a.QTY == 0 ? 0m : (a.ACP - ((a.ACP * a.DiscPerc) / 100) - a.DiscPerPC / a.QTY) * a.TaxPerc / 100 * a.QTY);
            TaxValue = taxValue.ToString("0.00");
            // Cess uses the same net-price formula with CessPerc. It is not exposed on its own and
            // only feeds the grand total.
            decimal cessTax= header.Sum(a => a.QTY == 0 ? 0m : (a.ACP - ((a.ACP * a.DiscPerc) / 100) - a.DiscPerPC / a.QTY) * a.CessPerc / 100 * a.QTY);
            string sumOfACP = header.Sum(a => a.ACP*a.QTY).ToString("0.00");
           // Parses back the rounded strings of the ACP sum, the discounts and the tax, but adds
           // cess unrounded. SubTotal and SchemeDisc play no part here. Example: 200 - 20 - 10 +
           // 8.50 + 0 = 178.50.
           GrandTotal = (Convert.ToDecimal(sumOfACP) - Convert.ToDecimal(FixedDisc) - Convert.ToDecimal(FixedDiscPerc) + Convert.ToDecimal(TaxValue) + Convert.ToDecimal(cessTax)).ToString("0.00");

        }
        #endregion

    }
}
