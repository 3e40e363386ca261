/*
 * A Xamarin.Forms resource dictionary whose entries come from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.TOWithIndent
{
	[Preserve(AllMembers = true)]
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Styles : ResourceDictionary
	{
		public Styles()
		{
			// Fills the dictionary with entries from the paired XAML definition.
			InitializeComponent();
		}
	}
}
