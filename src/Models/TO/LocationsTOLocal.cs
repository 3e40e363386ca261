/*
 * Plain location code and name pair with no behaviour.
 */
namespace TalriTra.Models.TO
{
    public class LocationsTOLocal
    {

        public string LocCode { get; set; }
        public string LocName { get; set; }
    }
}
