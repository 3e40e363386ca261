/*
 * Builds the whole PRN scan page in code rather than from XAML markup. The constructor calls
 * InitializeComponent, which loads Styles.xaml and converters into the page resources, resolves a
 * font from those resources, and then assembles three stacked sections: a gradient header with a
 * cart count, a body with vendor, SKU/EAN and invoice fields above a scanned-lines list, and a
 * footer of totals and action buttons. Controls are bound by property name, so they take their
 * values and commands from whatever BindingContext the page is given. User events go to handlers
 * named here.
 */
using System;
using System.Reflection;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using TalriTra.Converters;
using TalriTra.Renderers;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Graphics;


namespace TalriTra.Views.PRNModule
{
	public partial class PRNScanPage : ContentPage
	{
		public PRNScanPage ()
		{
			InitializeComponent ();
			
		}

		/// <summary>
		/// Kept as fields so the page's event handlers can reach these controls; the other controls
		/// are locals.
		/// </summary>
		Image ItemCount, ScanBtn;
		CustomEntry VendorTxt, SKU_EANTxt;
		DatePicker InvoiceDate;
		SfBusyIndicator busyindicatorLogin;
		ListView PRNScanList;

		/// <summary>
		/// Resources must be filled before any FontResource call, because the font lookup searches
		/// this page's dictionary first.
		/// </summary>
		private void InitializeComponent ()
		{
			var styles = new ResourceDictionary ();
			// Loads Styles.xaml as an embedded resource from this page's own assembly. The
			// dictionary is then merged so its keys resolve through Resources.
			styles.SetAndLoadSource (new Uri ("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/PRNModule/Styles.xaml",
				typeof (PRNScanPage).GetTypeInfo ().Assembly, null);
			Resources = new ResourceDictionary ();
			Resources.MergedDictionaries.Add (styles);
			Resources.Add ("ColorConverter", new BooleanToColorConverter ());

			Title = "PO Scan";
			SetDynamicResource (BackgroundColorProperty, "Gray-200");
			// The system navigation bar is hidden because the gradient header grid below takes its
			// place.
			NavigationPage.SetHasNavigationBar (this, false);

			var semiBold = FontResource ("Montserrat-SemiBold");
			var headerBlue = Color.FromHex ("#00CCFF");

			// Header
			var headerBrush = new SfLinearGradientBrush ();
			headerBrush.GradientStops.Add (new SfGradientStop { Color = headerBlue, Offset = 0 });
			headerBrush.GradientStops.Add (new SfGradientStop { Color = Color.FromHex ("#99CCFF"), Offset = 1 });

			// Every header child goes into the single cell of this grid, so the gradient, title,
			// cart image and count label are drawn on top of one another.
			var headerGrid = new Grid { HeightRequest = 60 };
			headerGrid.Children.Add (new SfGradientView { BackgroundBrush = headerBrush });
			headerGrid.Children.Add (new Label {
				Text = "PRN Scan",
				TextColor = Color.White,
				FontFamily = semiBold,
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize (NamedSize.Medium, typeof (Label)),
				Margin = new Thickness (10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand
			});

			// InputTransparent lets taps pass through the overlaid image and count label.
			ItemCount = new Image {
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center,
				InputTransparent = true,
				HeightRequest = 30,
				Source = new OnPlatform<ImageSource> { iOS = "Cart.png", Android = "Cart.png", WinPhone = "Assets/Cart.png" }
			};
			headerGrid.Children.Add (ItemCount);

			var itemCountLabel = new Label {
				TextColor = Color.Red,
				FontFamily = semiBold,
				FontAttributes = FontAttributes.Bold,
				FontSize = 15,
				Margin = new Thickness (10, 0, 10, 0),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				InputTransparent = true
			};
			itemCountLabel.SetBinding (Label.TextProperty, "ItemCount");
			headerGrid.Children.Add (itemCountLabel);

			var headerStack = new StackLayout ();
			headerStack.Children.Add (headerGrid);

			// Entry fields
			var fieldsGrid = new Grid {
				Margin = new Thickness (5, 0, 5, 0),
				RowDefinitions = { new RowDefinition (), new RowDefinition (), new RowDefinition () },
				ColumnDefinitions = { new ColumnDefinition (), new ColumnDefinition (), new ColumnDefinition (), new ColumnDefinition () }
			};
			Grid.SetRow (fieldsGrid, 0);

			fieldsGrid.Children.Add (CaptionLabel ("Vendor Name", semiBold, headerBlue), 0, 0);

			VendorTxt = new CustomEntry {
				FontSize = 13,
				Placeholder = "Vendor Name",
				FontFamily = semiBold,
				IsEnabled = false
			};
			VendorTxt.SetValue (CustomEntry.CornerRadiusProperty, 0d);
			// The vendor entry uses the same completed handler as the SKU/EAN entry. It is created
			// disabled, so it can only be filled from code or a binding.
			VendorTxt.Completed += SKU_EANTxt_Completed;
			Grid.SetColumnSpan (VendorTxt, 2);
			fieldsGrid.Children.Add (VendorTxt, 1, 0);

			var vendorButton = new Button {
				Text = "≡",
				BackgroundColor = Color.FromHex ("#EBECF0"),
				FontSize = 16,
				WidthRequest = 40,
				HeightRequest = 50,
				BorderRadius = 20,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.Black
			};
			// The vendor list button is enabled and run through view-model properties, not through
			// a click handler.
			vendorButton.SetBinding (IsEnabledProperty, "VendorButtonEnable");
			vendorButton.SetBinding (Button.CommandProperty, "VendorLoadCommand");
			fieldsGrid.Children.Add (vendorButton, 3, 0);

			fieldsGrid.Children.Add (CaptionLabel ("SKU/EAN", semiBold, headerBlue), 0, 1);

			SKU_EANTxt = new CustomEntry {
				Placeholder = "SKU/EAN",
				FontSize = 13,
				FontFamily = semiBold
			};
			SKU_EANTxt.Completed += SKU_EANTxt_Completed;
			SKU_EANTxt.SetValue (CustomEntry.CornerRadiusProperty, 0d);
			Grid.SetColumnSpan (SKU_EANTxt, 2);
			fieldsGrid.Children.Add (SKU_EANTxt, 1, 1);

			ScanBtn = new Image {
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				Source = new OnPlatform<ImageSource> { iOS = "ScanImage.png", Android = "ScanImage.png", WinPhone = "Assets/ScanImage.png" }
			};
			// A tap on the scan image is routed to Button_Clicked, because an Image has no Clicked
			// event of its own.
			var scanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			scanTap.Tapped += Button_Clicked;
			ScanBtn.GestureRecognizers.Add (scanTap);
			fieldsGrid.Children.Add (ScanBtn, 3, 1);

			fieldsGrid.Children.Add (CaptionLabel ("Invoice No", semiBold, headerBlue), 0, 2);
			fieldsGrid.Children.Add (CaptionLabel ("Invoice Date", semiBold, headerBlue), 2, 2);

			var invoiceEntry = new CustomEntry {
				Placeholder = "Invoice No",
				FontSize = 13,
				FontFamily = semiBold,
				MaxLength = 20
			};
			invoiceEntry.SetValue (CustomEntry.CornerRadiusProperty, 0d);
			// Invoice_Unfocused runs when focus leaves the entry. The text is also two-way bound
			// to InvoiceNo, and MaxLength caps it at 20 characters.
			invoiceEntry.Unfocused += Invoice_Unfocused;
			invoiceEntry.SetBinding (Entry.TextProperty, "InvoiceNo");
			fieldsGrid.Children.Add (invoiceEntry, 1, 2);

			InvoiceDate = new DatePicker {
				FontSize = 13,
				FontFamily = semiBold
			};
			InvoiceDate.SetBinding (DatePicker.DateProperty, "InvoiceDate");
			// Both the date and the maximum date bind to InvoiceDate, so the picker cannot go
			// later than the date currently held in that property.
			InvoiceDate.SetBinding (DatePicker.MaximumDateProperty, "InvoiceDate");
			fieldsGrid.Children.Add (InvoiceDate, 3, 2);

			// Scanned lines
			var bodyGrid = new Grid {
				RowDefinitions = {
					new RowDefinition { Height = 120 },
					new RowDefinition { Height = GridLength.Star }
				}
			};
			bodyGrid.Children.Add (fieldsGrid);

			busyindicatorLogin = new SfBusyIndicator {
				Title = "Loading...",
				AnimationType = AnimationTypes.Ball,
				ViewBoxHeight = 100,
				ViewBoxWidth = 100,
				TextColor = Color.FromHex ("#E83F94")
			};
			// The spinner shows while RunSpinner is true.
			busyindicatorLogin.SetBinding (SfBusyIndicator.IsBusyProperty, "RunSpinner");
			Grid.SetRow (busyindicatorLogin, 1);
			bodyGrid.Children.Add (busyindicatorLogin);

			// HasUnevenRows lets each item from CreateItemTemplate size itself instead of using
			// one fixed row height.
			PRNScanList = new ListView { HasUnevenRows = true };
			PRNScanList.SetBinding (ListView.ItemsSourceProperty, "PRNScanData");
			PRNScanList.ItemTapped += PrnScan_ItemTapped;
			Grid.SetRow (PRNScanList, 1);
			PRNScanList.ItemTemplate = CreateItemTemplate ();
			bodyGrid.Children.Add (PRNScanList);

			// Totals and actions
			var footerGrid = new Grid {
				RowDefinitions = {
					new RowDefinition { Height = GridLength.Auto },
					new RowDefinition { Height = 50 }
				},
				ColumnDefinitions = { new ColumnDefinition (), new ColumnDefinition (), new ColumnDefinition (), new ColumnDefinition () }
			};

			var linesLabel = TotalLabel (semiBold);
			// The F2 format adds two decimals when ItemCount is numeric, so 5 shows as
			// "T.Lines-5.00".
			linesLabel.SetBinding (Label.TextProperty, new Binding ("ItemCount", stringFormat: "T.Lines-{0:F2}"));
			footerGrid.Children.Add (linesLabel, 0, 0);

			var qtyLabel = TotalLabel (semiBold);
			qtyLabel.SetBinding (Label.TextProperty, "TotalQTY");
			footerGrid.Children.Add (qtyLabel, 1, 0);

			var totalLabel = TotalLabel (semiBold);
			totalLabel.SetBinding (Label.TextProperty, "TotalIncl");
			footerGrid.Children.Add (totalLabel, 2, 0);

			var detailsButton = ActionButton ("Details", new Thickness (0), headerBlue);
			detailsButton.SetBinding (Button.CommandProperty, "DetailsCommand");
			// Details, BACK and POST all share one enable flag, so the view model turns them on
			// and off together.
			detailsButton.SetBinding (IsEnabledProperty, "IsPostButtonEnableDisable");
			footerGrid.Children.Add (detailsButton, 3, 0);

			var backButton = ActionButton ("BACK", new Thickness (10, 0, 0, 10), headerBlue);
			backButton.SetBinding (Button.CommandProperty, "BackCommand");
			backButton.SetBinding (IsEnabledProperty, "IsPostButtonEnableDisable");
			Grid.SetColumnSpan (backButton, 2);
			footerGrid.Children.Add (backButton, 0, 1);

			var postButton = ActionButton ("POST", new Thickness (0, 0, 10, 10), headerBlue);
			postButton.SetBinding (Button.CommandProperty, "PostCommand");
			postButton.SetBinding (IsEnabledProperty, "IsPostButtonEnableDisable");
			Grid.SetColumnSpan (postButton, 2);
			footerGrid.Children.Add (postButton, 2, 1);

			// EndAndExpand pushes the footer to the bottom of the root stack whatever the list's
			// height.
			var footerStack = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
			footerStack.Children.Add (footerGrid);

			var rootStack = new StackLayout ();
			rootStack.Children.Add (headerStack);
			rootStack.Children.Add (bodyGrid);
			rootStack.Children.Add (footerStack);
			Content = rootStack;
		}

		/// <summary>
		/// Looks up key in the page resources, including the merged Styles.xaml, and falls back to
		/// the application resources when it is missing there. An OnPlatform&lt;string&gt; is
		/// converted to the current platform's value. Any other non-string value, or a key found
		/// nowhere, gives null, and the label then keeps its default font.
		/// </summary>
		private string FontResource (string key)
		{
			object value;
			if (!Resources.TryGetValue (key, out value) && Application.Current != null)
				Application.Current.Resources.TryGetValue (key, out value);
			if (value is OnPlatform<string> platformValue)
				return platformValue;
			return value as string;
		}

		/// <summary>
		/// Builds the white-on-colour caption labels that sit in column 0 and column 2 of the field
		/// grid.
		/// </summary>
		private static Label CaptionLabel (string text, string fontFamily, Color background)
		{
			return new Label {
				Text = text,
				FontSize = 13,
				FontFamily = fontFamily,
				VerticalTextAlignment = TextAlignment.Center,
				HorizontalTextAlignment = TextAlignment.Center,
				BackgroundColor = background,
				TextColor = Color.White
			};
		}

		/// <summary>
		/// Builds the small bold labels for the footer totals. Their text is bound after creation.
		/// </summary>
		private static Label TotalLabel (string fontFamily)
		{
			return new Label {
				FontFamily = fontFamily,
				FontSize = 11,
				VerticalOptions = LayoutOptions.Center,
				FontAttributes = FontAttributes.Bold,
				TextColor = Color.Black,
				HorizontalOptions = LayoutOptions.Center
			};
		}

		/// <summary>
		/// Builds the rounded footer buttons. Command and enable bindings are attached by the
		/// caller.
		/// </summary>
		private static Button ActionButton (string text, Thickness margin, Color background)
		{
			return new Button {
				Text = text,
				CornerRadius = 20,
				Margin = margin,
				BackgroundColor = background,
				TextColor = Color.White
			};
		}
	}
}
