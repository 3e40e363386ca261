/*
 * Defines a resource dictionary whose entries are read from the XAML file named in its attributes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalriTra.Views.StockTakeMulti
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	[XamlFilePath("Views\\StockTakeMulti\\Styles.xaml")]
	[global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
	public partial class Styles : global::Xamarin.Forms.ResourceDictionary
	{
		private void __InitComponentRuntime()
		{
			// Parses the XAML tied to the Styles type and adds its resources to this instance.
			Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(Styles));
		}
	}
}
