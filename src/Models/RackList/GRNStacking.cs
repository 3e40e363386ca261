using System.Collections.ObjectModel;
using TalriTra.Models.GRNList;

namespace TalriTra.Models.RackList
{
    /// <summary>
    /// The stacking post: the location, the user, the GRN and its lines with the stacked quantities.
    /// </summary>
    public class GRNStacking
    {
        public string LocCode { get; set; }
        public string UserId { get; set; }
        public string GrnNo { get; set; }
        public ObservableCollection<GRNModel> JsonData { get; set; }
    }
}
