/*
 * Fills a resource dictionary in code with icon glyph strings and control styles; colors bind
 * through dynamic resources, while font families are looked up once during construction.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Border;
using System.Runtime.CompilerServices;
using Syncfusion.XForms.Graphics;
using TalriTra.Controls;

namespace TalriTra.Views.StockTake
{
	public partial class Styles : ResourceDictionary
	{
        public Styles()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looks in this dictionary first, then in the application's resources, so keys like
        /// FontIcons must be loaded before construction.
        /// </summary>
        private object StaticResource(string key)
        {
            object value;
            if (TryGetValue(key, out value))
                return value;
            return Application.Current.Resources[key];
        }

        private static double PlatformLineHeight()
        {
            // On iOS, -1 keeps the default line height.
            return Device.RuntimePlatform == Device.iOS ? -1d : 1.5d;
        }

        private void InitializeComponent()
        {
            Add("Transparent", Color.Transparent);
            Add("Back", "\uE709");
            Add("Search", "\uE705");
            Add("Menu", "\uE719");
            Add("VoiceCall", "\uE71C");
            Add("VideoCall", "\uE721");
            Add("Settings", "\uE715");
            Add("Camera", "\uE713");
            Add("Attachment", "\uE71E");
            Add("Send", "\uE71F");
            Add("Sent", "\uE717");
            Add("Received", "\uE71B");
            Add("Viewed", "\uE71B");
            Add("New", "\uE720");
            Add("Audio", "\uE722");
            Add("Photo", "\uE71D");
            Add("Video", "\uE718");
            Add("Contact", "\uE723");
            Add("Available", "\uE720");
            Add("Next", "\uE71A");
            Add("Mail", "\uE725");
            Add("Notification", "\uE700");
            Add("Help", "\uE72C");
            Add("Edit", "\uE727");
            Add("PhoneFill", "\uE72A");

            Add("NavigationBarButtonStyle", new Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = SfButton.FontSizeProperty, Value = 18d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 38d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 38d },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4d) },
                    new Setter { Property = SfButton.PaddingProperty, Value = new Thickness(0d) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfButton.BorderWidthProperty, Value = 0d },
                    new Setter { Property = SfButton.FontFamilyProperty, Value = StaticResource("FontIcons") }
                }
            });

            Add("SwipeTemplateBorderStyle", new Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 32d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 32d },
                    new Setter { Property = SfButton.BorderColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfButton.BorderWidthProperty, Value = 0d },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(16d) },
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = new DynamicResource("Gray-White") }
                }
            });

            Add("SwipeTemplateButtonStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("PrimaryGradient") },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("FontIcons") }
                }
            });

            Add("ChatSearchEntryStyle", new Style(typeof(BorderlessEntry))
            {
                Setters =
                {
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") },
                    new Setter { Property = Entry.FontSizeProperty, Value = 16d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done }
                }
            });

            Add("SfBorderStyle", new Style(typeof(SfBorder))
            {
                Setters =
                {
                    new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") },
                    new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(25d) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            });

            Add("ProfileBorderStyle", new Style(typeof(SfBorder))
            {
                Setters =
                {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d },
                    new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-White") },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20d) }
                }
            });

            Add("MessageIconStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap },
                    new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("FontIcons") },
                    new Setter { Property = Label.LineHeightProperty, Value = PlatformLineHeight() }
                }
            });

            Add("MessageTextStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-800") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation },
                    new Setter { Property = Label.FontSizeProperty, Value = 12d },
                    new Setter { Property = Label.LineHeightProperty, Value = PlatformLineHeight() },
                    new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("Montserrat-Medium") }
                }
            });

            Add("TimeTextStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-700") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap },
                    new Setter { Property = Label.FontSizeProperty, Value = 12d },
                    new Setter { Property = Label.LineHeightProperty, Value = PlatformLineHeight() },
                    new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("Montserrat-Regular") }
                }
            });

            Add("IconButtonStyle", new Style(typeof(SfButton))
            {
                Setters =
                {
                    new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = StaticResource("Transparent") },
                    new Setter { Property = SfButton.FontFamilyProperty, Value = StaticResource("FontIcons") },
                    new Setter { Property = SfButton.FontSizeProperty, Value = 18d },
                    new Setter { Property = SfButton.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d }
                }
            });

            Add("NotificationIconStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("FontIcons") }
                }
            });

            Add("ChatMessageEditorStyle", new Style(typeof(BorderlessEditor))
            {
                Setters =
                {
                    new Setter { Property = Editor.TextColorProperty, Value = new DynamicResource("Gray-900") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = Editor.FontSizeProperty, Value = 14d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(5d, 0d) },
                    new Setter { Property = Editor.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") }
                }
            });

            Add("ProfileLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("Montserrat-Medium") },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-900") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.LineHeightProperty, Value = PlatformLineHeight() }
                }
            });

            Add("ProfileIconLabelStyle", new Style(typeof(Label))
            {
                Setters =
                {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontFamilyProperty, Value = StaticResource("FontIcons") }
                }
            });

            Add("SeparatorStyle", new Style(typeof(BoxView))
            {
                Setters =
                {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("Gray-200") }
                }
            });

            var gradientBrush = new SfLinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1)
            };
            var startStop = new SfGradientStop { Offset = 0d };
            ((IDynamicResourceHandler)startStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryColor");
            gradientBrush.GradientStops.Add(startStop);
            var endStop = new SfGradientStop { Offset = 1d };
            ((IDynamicResourceHandler)endStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryGradient");
            gradientBrush.GradientStops.Add(endStop);

            Add("GradientViewStyle", new Style(typeof(SfGradientView))
            {
                Setters =
                {
                    new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientBrush }
                }
            });
        }
    }
}
