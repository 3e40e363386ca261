using Xamarin.Forms;

namespace TalriTra.Interfaces
{
    /// <summary>
    /// The quantity entry inside list rows.
    /// </summary>
    public class MyEntry : Entry
    {
    }
}
