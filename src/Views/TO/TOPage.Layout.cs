/*
 * Builds the page's view tree in code: a gradient header, a scan row with tap icons, a bound item
 * list with a busy indicator, a reason picker and two command buttons.
 */
using System;
using System.Reflection;
using TalriTra.Converters;
using TalriTra.Renderers;
using Syncfusion.SfBusyIndicator.XForms;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Xamarin.KeyboardHelper;

namespace TalriTra.Views.TO
{
	public partial class TOPage : ContentPage
	{
		/// <summary>
		/// The named fields are created first because the later layout steps set their properties
		/// and hook up their handlers.
		/// </summary>
		private void InitializeComponent()
		{
			ItemCount = new Image();
			Scantxt = new CustomEntry();
			Key = new Image();
			scanImage = new Image();
			Location = new Image();
			busyindicatorLogin = new SfBusyIndicator();
			list = new ListView();

			Resources = new ResourceDictionary();
			var styles = new ResourceDictionary();
			styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/TO/Styles.xaml", typeof(TOPage).GetTypeInfo().Assembly, new XmlLineInfo());
			Resources.MergedDictionaries.Add(styles);
			Resources.Add("ColorConverter", new BooleanToColorConverter());
			Resources.Add("BadgeConverter", new StringToBadgeIconConverter());
			Resources.Add("GlyphConverter", new StringToGlyphConverter());
			Resources.Add("TextConverter", new StringToMessageTypeConverter());
			Resources.Add("BooleanToColorConverter", new BooleanToColorConverter());

			SetDynamicResource(BackgroundColorProperty, "Gray-White");
			NavigationPage.SetHasNavigationBar(this, false);

			object semiBoldFont;
			if (!Resources.TryGetValue("Montserrat-SemiBold", out semiBoldFont) && Application.Current != null)
			{
				Application.Current.Resources.TryGetValue("Montserrat-SemiBold", out semiBoldFont);
			}
			var fontFamily = (string)semiBoldFont;

			var rootLayout = new StackLayout();

			var headerGrid = new Grid { HeightRequest = 80 };
			var headerBrush = new SfLinearGradientBrush();
			headerBrush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#00CCFF"), Offset = 0 });
			headerBrush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#99CCFF"), Offset = 1 });
			headerGrid.Children.Add(new SfGradientView { BackgroundBrush = headerBrush });

			var titleLabel = new Label
			{
				Text = "Transfer Out",
				TextColor = Color.White,
				FontFamily = fontFamily,
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				Margin = new Thickness(10, 0, 0, 0),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			headerGrid.Children.Add(titleLabel);

			var locationNameLabel = new Label
			{
				TextColor = Color.Red,
				FontFamily = fontFamily,
				FontAttributes = FontAttributes.Bold,
				FontSize = 12,
				Margin = new Thickness(10, 30, 80, 0),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand
			};
			locationNameLabel.SetBinding(Label.TextProperty, "LocationName");
			headerGrid.Children.Add(locationNameLabel);

			ItemCount.HorizontalOptions = LayoutOptions.End;
			ItemCount.VerticalOptions = LayoutOptions.Center;
			ItemCount.InputTransparent = true;
			ItemCount.HeightRequest = 30;
			ItemCount.Source = new OnPlatform<ImageSource> { iOS = "Cart.png", Android = "Cart.png", WinPhone = "Assets/Cart.png" };
			headerGrid.Children.Add(ItemCount);

			var itemCountLabel = new Label
			{
				TextColor = Color.Red,
				FontFamily = fontFamily,
				FontAttributes = FontAttributes.Bold,
				FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
				Margin = new Thickness(10, 0, 10, 0),
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				InputTransparent = true
			};
			itemCountLabel.SetBinding(Label.TextProperty, "ItemCount");
			headerGrid.Children.Add(itemCountLabel);

			rootLayout.Children.Add(headerGrid);

			var mainGrid = new Grid();
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			var scanGrid = new Grid();
			Grid.SetRow(scanGrid, 0);
			scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
			scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
			scanGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

			var scanFrame = new Frame
			{
				Padding = new Thickness(0),
				Margin = new Thickness(0),
				BackgroundColor = Color.White,
				HasShadow = false,
				BorderColor = Color.Black,
				CornerRadius = 15f,
				HeightRequest = 45,
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetRow(scanFrame, 0);
			Grid.SetColumn(scanFrame, 0);

			Scantxt.FontFamily = fontFamily;
			Scantxt.Placeholder = "Scan SKU/EAN Code";
			Scantxt.Completed += Scantxt_Completed;
			Grid.SetRow(Scantxt, 0);
			Grid.SetColumn(Scantxt, 0);
			Scantxt.FontSize = Device.GetNamedSize(NamedSize.Small, typeof(Entry));
			Scantxt.SetBinding(KeyboardEffect.EnableKeyboardProperty, "KB");
			Scantxt.Effects.Add(new KeyboardEnableEffect());
			scanFrame.Content = Scantxt;
			scanGrid.Children.Add(scanFrame);

			Grid.SetRow(Key, 0);
			Grid.SetColumn(Key, 1);
			Key.HorizontalOptions = LayoutOptions.Center;
			Key.VerticalOptions = LayoutOptions.Center;
			Key.Source = new OnPlatform<ImageSource> { iOS = "KeyBoard.png", Android = "KeyBoard.png", WinPhone = "Assets/KeyBoard.png" };
			var keyboardTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			keyboardTap.Tapped += Button_Clicked_1;
			Key.GestureRecognizers.Add(keyboardTap);
			scanGrid.Children.Add(Key);

			Grid.SetRow(scanImage, 0);
			Grid.SetColumn(scanImage, 2);
			scanImage.HorizontalOptions = LayoutOptions.Center;
			scanImage.VerticalOptions = LayoutOptions.Center;
			scanImage.Source = new OnPlatform<ImageSource> { iOS = "ScanImage.png", Android = "ScanImage.png", WinPhone = "Assets/ScanImage.png" };
			var scanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			scanTap.Tapped += Button_Clicked;
			scanImage.GestureRecognizers.Add(scanTap);
			scanGrid.Children.Add(scanImage);

			Grid.SetRow(Location, 0);
			Grid.SetColumn(Location, 3);
			Location.HorizontalOptions = LayoutOptions.Center;
			Location.VerticalOptions = LayoutOptions.Center;
			Location.Source = new OnPlatform<ImageSource> { iOS = "Location.png", Android = "Location.png", WinPhone = "Assets/Location.png" };
			var locationTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
			locationTap.Tapped += LocationButton_Clicked;
			Location.GestureRecognizers.Add(locationTap);
			scanGrid.Children.Add(Location);

			mainGrid.Children.Add(scanGrid);

			var columnHeaderBand = new Grid();
			Grid.SetRow(columnHeaderBand, 1);
			var columnHeaderBrush = new SfLinearGradientBrush();
			columnHeaderBrush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#00CCFF"), Offset = 0 });
			columnHeaderBrush.GradientStops.Add(new SfGradientStop { Color = Color.FromHex("#99CCFF"), Offset = 1 });
			columnHeaderBand.Children.Add(new SfGradientView { BackgroundBrush = columnHeaderBrush });

			var columnHeaderGrid = new Grid();
			columnHeaderGrid.RowDefinitions.Add(new RowDefinition());
			columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			columnHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

			void AddColumnHeader(string text, int column)
			{
				var header = new Label
				{
					Text = text,
					FontFamily = fontFamily,
					TextColor = Color.White,
					FontAttributes = FontAttributes.Bold,
					HorizontalOptions = LayoutOptions.Center,
					VerticalOptions = LayoutOptions.Center
				};
				Grid.SetColumn(header, column);
				Grid.SetRow(header, 0);
				columnHeaderGrid.Children.Add(header);
			}

			AddColumnHeader("SKU/EAN Code", 0);
			AddColumnHeader("SKUName", 1);
			AddColumnHeader("Quantity", 2);
			AddColumnHeader("Del", 3);

			columnHeaderBand.Children.Add(columnHeaderGrid);
			mainGrid.Children.Add(columnHeaderBand);

			Grid.SetRow(busyindicatorLogin, 2);
			busyindicatorLogin.Title = "Loading...";
			busyindicatorLogin.AnimationType = AnimationTypes.Ball;
			busyindicatorLogin.ViewBoxHeight = 100;
			busyindicatorLogin.ViewBoxWidth = 100;
			busyindicatorLogin.SetBinding(SfBusyIndicator.IsBusyProperty, "RunSpinner");
			busyindicatorLogin.TextColor = Color.FromHex("#E83F94");
			mainGrid.Children.Add(busyindicatorLogin);

			Grid.SetRow(list, 2);
			list.IsVisible = true;
			list.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
			list.HasUnevenRows = true;
			list.SetBinding(ListView.ItemsSourceProperty, "TOData");
			var itemTemplate = new DataTemplate();
			var itemTemplateLoader = new x();
			itemTemplateLoader.parentValues = new object[] { itemTemplate, list, mainGrid, rootLayout, this };
			itemTemplateLoader.root = this;
			((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
			list.ItemTemplate = itemTemplate;
			mainGrid.Children.Add(list);

			rootLayout.Children.Add(mainGrid);

			var reasonLayout = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
			var reasonGrid = new Grid();
			Grid.SetRow(reasonGrid, 3);
			reasonGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
			reasonGrid.ColumnDefinitions.Add(new ColumnDefinition());

			var reasonPicker = new Picker
			{
				Title = "Select Reason",
				TitleColor = Color.Red
			};
			reasonPicker.SetBinding(Picker.ItemsSourceProperty, "ReasonData");
			reasonPicker.ItemDisplayBinding = new Binding("ReasonDesc");
			reasonPicker.SetBinding(Picker.SelectedItemProperty, "SelectedReason");
			reasonGrid.Children.Add(reasonPicker);

			reasonLayout.Children.Add(reasonGrid);
			rootLayout.Children.Add(reasonLayout);

			var buttonsLayout = new StackLayout { VerticalOptions = LayoutOptions.EndAndExpand };
			var buttonsGrid = new Grid();
			buttonsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
			buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition());
			buttonsGrid.ColumnDefinitions.Add(new ColumnDefinition());

			var returnButton = new Button
			{
				Text = "RETURN",
				CornerRadius = 20,
				Margin = new Thickness(10, 0, 0, 10),
				BackgroundColor = Color.FromHex("#00CCFF"),
				TextColor = Color.White
			};
			Grid.SetRow(returnButton, 0);
			Grid.SetColumn(returnButton, 0);
			returnButton.SetBinding(Button.CommandProperty, "ReturnCommand");
			returnButton.SetBinding(VisualElement.IsEnabledProperty, "IsPostButtonEnableDisable");
			buttonsGrid.Children.Add(returnButton);

			var submitButton = new Button
			{
				Text = "SUBMIT",
				CornerRadius = 20,
				Margin = new Thickness(0, 0, 10, 10),
				BackgroundColor = Color.FromHex("#00CCFF"),
				TextColor = Color.White
			};
			Grid.SetRow(submitButton, 0);
			Grid.SetColumn(submitButton, 1);
			submitButton.SetBinding(Button.CommandProperty, "SubmitCommand");
			submitButton.SetBinding(VisualElement.IsEnabledProperty, "IsPostButtonEnableDisable");
			buttonsGrid.Children.Add(submitButton);

			buttonsLayout.Children.Add(buttonsGrid);
			rootLayout.Children.Add(buttonsLayout);

			Content = rootLayout;
		}
	}
}
