/*
 * Fills a resource dictionary in code with icon glyph strings and styles for buttons, labels,
 * entries, borders and a gradient view. Font and "Transparent" values are looked up once, when
 * each style is built, through FindStaticResource, so those keys must already exist. Colour keys
 * stay dynamic and resolve later.
 */
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms.Internals;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Graphics;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using TalriTra.Controls;
namespace TalriTra.Views.ShelfLabel {
    [XamlFilePath("Views\\ShelfLabel\\Styles.xaml")]
    public partial class Styles : global::Xamarin.Forms.ResourceDictionary {
        
        /// <summary>
        /// Builds the style dictionary in code. Glyphs and "Transparent" must be added before styles
        /// that look them up.
        /// </summary>
        private void InitializeComponent() {
            double lineHeight = Device.RuntimePlatform == Device.iOS ? -1d : 1.5d;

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

            Style navigationBarButtonStyle = new Style(typeof(SfButton)) {
                Setters = {
                    new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = SfButton.FontSizeProperty, Value = 18d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 38d },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 38d },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4) },
                    new Setter { Property = SfButton.PaddingProperty, Value = new Thickness(0) },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfButton.BorderWidthProperty, Value = 0d },
                    new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("FontIcons") }
                }
            };
            Add("NavigationBarButtonStyle", navigationBarButtonStyle);

            Style swipeTemplateBorderStyle = new Style(typeof(SfButton)) {
                Setters = {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 32d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 32d },
                    new Setter { Property = SfButton.BorderColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfButton.BorderWidthProperty, Value = 0d },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(16) },
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = new DynamicResource("Gray-White") }
                }
            };
            Add("SwipeTemplateBorderStyle", swipeTemplateBorderStyle);

            Style swipeTemplateButtonStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("PrimaryGradient") },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("FontIcons") }
                }
            };
            Add("SwipeTemplateButtonStyle", swipeTemplateButtonStyle);

            Style chatSearchEntryStyle = new Style(typeof(BorderlessEntry)) {
                Setters = {
                    new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent },
                    new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") },
                    new Setter { Property = Entry.FontSizeProperty, Value = 16d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done }
                }
            };
            Add("ChatSearchEntryStyle", chatSearchEntryStyle);

            Style sfBorderStyle = new Style(typeof(SfBorder)) {
                Setters = {
                    new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") },
                    new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(25) },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand }
                }
            };
            Add("SfBorderStyle", sfBorderStyle);

            Style profileBorderStyle = new Style(typeof(SfBorder)) {
                Setters = {
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d },
                    new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-White") },
                    new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20) }
                }
            };
            Add("ProfileBorderStyle", profileBorderStyle);

            Style messageIconStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap },
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("FontIcons") },
                    new Setter { Property = Label.LineHeightProperty, Value = lineHeight }
                }
            };
            Add("MessageIconStyle", messageIconStyle);

            Style messageTextStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-800") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation },
                    new Setter { Property = Label.FontSizeProperty, Value = 12d },
                    new Setter { Property = Label.LineHeightProperty, Value = lineHeight },
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("Montserrat-Medium") }
                }
            };
            Add("MessageTextStyle", messageTextStyle);

            Style timeTextStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-700") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap },
                    new Setter { Property = Label.FontSizeProperty, Value = 12d },
                    new Setter { Property = Label.LineHeightProperty, Value = lineHeight },
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("Montserrat-Regular") }
                }
            };
            Add("TimeTextStyle", timeTextStyle);

            Style iconButtonStyle = new Style(typeof(SfButton)) {
                Setters = {
                    new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = SfButton.BackgroundColorProperty, Value = FindStaticResource("Transparent") },
                    new Setter { Property = SfButton.FontFamilyProperty, Value = FindStaticResource("FontIcons") },
                    new Setter { Property = SfButton.FontSizeProperty, Value = 18d },
                    new Setter { Property = SfButton.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d },
                    new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d }
                }
            };
            Add("IconButtonStyle", iconButtonStyle);

            Style notificationIconStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("FontIcons") }
                }
            };
            Add("NotificationIconStyle", notificationIconStyle);

            Style chatMessageEditorStyle = new Style(typeof(BorderlessEditor)) {
                Setters = {
                    new Setter { Property = Editor.TextColorProperty, Value = new DynamicResource("Gray-900") },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand },
                    new Setter { Property = Editor.FontSizeProperty, Value = 14d },
                    new Setter { Property = View.MarginProperty, Value = new Thickness(5, 0) },
                    new Setter { Property = Editor.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") }
                }
            };
            Add("ChatMessageEditorStyle", chatMessageEditorStyle);

            Style profileLabelStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("Montserrat-Medium") },
                    new Setter { Property = Label.FontSizeProperty, Value = 16d },
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-900") },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start },
                    new Setter { Property = Label.LineHeightProperty, Value = lineHeight }
                }
            };
            Add("ProfileLabelStyle", profileLabelStyle);

            Style profileIconLabelStyle = new Style(typeof(Label)) {
                Setters = {
                    new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") },
                    new Setter { Property = Label.FontSizeProperty, Value = 18d },
                    new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center },
                    new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center },
                    new Setter { Property = Label.FontFamilyProperty, Value = FindStaticResource("FontIcons") }
                }
            };
            Add("ProfileIconLabelStyle", profileIconLabelStyle);

            Style separatorStyle = new Style(typeof(BoxView)) {
                Setters = {
                    new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d },
                    new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("Gray-200") }
                }
            };
            Add("SeparatorStyle", separatorStyle);

            SfLinearGradientBrush gradientBrush = new SfLinearGradientBrush {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1)
            };
            SfGradientStop startStop = new SfGradientStop { Offset = 0d };
            ((IDynamicResourceHandler)startStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryColor");
            gradientBrush.GradientStops.Add(startStop);
            SfGradientStop endStop = new SfGradientStop { Offset = 1d };
            ((IDynamicResourceHandler)endStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryGradient");
            gradientBrush.GradientStops.Add(endStop);

            Style gradientViewStyle = new Style(typeof(SfGradientView)) {
                Setters = {
                    new Setter { Property = SfGradientView.BackgroundBrushProperty, Value = gradientBrush }
                }
            };
            Add("GradientViewStyle", gradientViewStyle);
        }

        private object FindStaticResource(string key) {
            object value;
            if (TryGetValue(key, out value)) {
                return value;
            }
            // Falls back to application resources for keys this dictionary lacks, such as
            // "FontIcons". A missing key throws rather than returning null, so building the style
            // fails at once.
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value)) {
                return value;
            }
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
