/*
 * Shelf-label models: ShelfLabelModel is a notifying row with scanned, printed and stuck flags,
 * and ShelfLabelModelNewModel wraps a collection of those rows with a location and user.
 * ShelfLabelSkuCodeListdata is an SKU lookup row. ShelfLabelGetData is a flat copy of a label row
 * with no notification.
 */
using TalriTra;
using System.Collections.ObjectModel;
using Xamarin.Forms.Internals;
using TalriTra.ViewModels;


namespace TalriTra.Models.ShelfLabel
{
    public class ShelfLabelModel : ViewModelBase
    {
        /// <summary>
        /// Starts true, so the stick toggle is enabled until something sets it to false.
        /// </summary>
        private bool _EnableStatusStick = true;


        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        private bool scannedstatus;
        /// <summary>
        /// These setters raise PropertyChanged on every assignment, even when the value does not
        /// change, unlike the stock-take setters, which compare first.
        /// </summary>
        public bool Scannedstatus { get { return this.scannedstatus; } set { this.scannedstatus = value; OnPropertyChanged("Scannedstatus"); } }
        private bool printstatus;
        public bool Printstatus { get { return this.printstatus; } set { this.printstatus = value; OnPropertyChanged("Printstatus"); } }
        private bool stickstatus;
       
        public bool Stickstatus { get { return this.stickstatus; } set { this.stickstatus = value; OnPropertyChanged("Stickstatus"); } }
        public bool EnableStatusStick { get { return this._EnableStatusStick; } set { this._EnableStatusStick = value; OnPropertyChanged("EnableStatusStick"); } }

    }

    public class ShelfLabelModelNewModel
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// Holds the notifying ShelfLabelModel rows themselves, so the same instances can be bound
        /// and submitted.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ShelfLabelModel> JsonData { get; set; }
    }
    public class ShelfLabelSkuCodeListdata
    {
        public string SkuLongName { get; set; }
        public string LocCode { get; set; }
        public string SkuCode { get; set; }
        public bool AllowDecimal { get; set; }
        public decimal Qoh { get; set; }
        public string EanCode { get; set; }
        public string HSNCode { get; set; }
        /// <summary>
        /// BatchFlag is a string here, while most other SKU rows hold it as a bool.
        /// </summary>
        public string BatchFlag { get; set; }
        public string MultiPriceId { get; set; }
    }
    /// <summary>
    /// Adds LocCode and UserId to the label fields and raises no change notifications.
    /// </summary>
    public class ShelfLabelGetData
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string SkuCode { get; set; }
        public string EanCode { get; set; }
        public string SkuLongName { get; set; }
        public bool Scannedstatus { get; set; }
        public bool Printstatus { get; set; }
        public bool Stickstatus { get; set; }
    }


}
