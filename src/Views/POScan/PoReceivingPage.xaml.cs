/*
 * Defines an internal Xamarin.Forms page whose constructor sets up no content.
 */
using Xamarin.Forms;

namespace TalriTra.Views.POScan
{
    class PoReceivingPage : Page
    {
        public PoReceivingPage()
        {
        }
    }
}
