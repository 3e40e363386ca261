/*
 * Fills a resource dictionary in code with short string entries, a transparent color and control
 * styles. Colors come from dynamic resource keys, and fonts are resolved once through
 * GetStaticResource.
 */
using System.Collections.Generic;
using TalriTra.Controls;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Graphics;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace TalriTra.Views.Indent
{
	public partial class Styles : ResourceDictionary
	{
		/// <summary>
		/// Entries are added in order, so "Transparent" exists before IconButtonStyle looks it up.
		/// </summary>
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

			Style NavigationBarButtonStyle = new Style(typeof(SfButton));
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 18d });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 38d });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 38d });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(4d) });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.PaddingProperty, Value = new Thickness(0d) });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = Color.Transparent });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 0d });
			NavigationBarButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
			Add("NavigationBarButtonStyle", NavigationBarButtonStyle);

			Style SwipeTemplateBorderStyle = new Style(typeof(SfButton));
			SwipeTemplateBorderStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 32d });
			SwipeTemplateBorderStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 32d });
			SwipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BorderColorProperty, Value = Color.Transparent });
			SwipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BorderWidthProperty, Value = 0d });
			SwipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(16d) });
			SwipeTemplateBorderStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
			Add("SwipeTemplateBorderStyle", SwipeTemplateBorderStyle);

			Style SwipeTemplateButtonStyle = new Style(typeof(Label));
			SwipeTemplateButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
			SwipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("PrimaryGradient") });
			SwipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			SwipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			SwipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
			SwipeTemplateButtonStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
			Add("SwipeTemplateButtonStyle", SwipeTemplateButtonStyle);

			Style ChatSearchEntryStyle = new Style(typeof(BorderlessEntry));
			ChatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
			ChatSearchEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
			ChatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = new DynamicResource("Gray-900") });
			ChatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = 16d });
			ChatSearchEntryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			ChatSearchEntryStyle.Setters.Add(new Setter { Property = Entry.ReturnTypeProperty, Value = ReturnType.Done });
			Add("ChatSearchEntryStyle", ChatSearchEntryStyle);

			Style SfBorderStyle = new Style(typeof(SfBorder));
			SfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BackgroundColorProperty, Value = new DynamicResource("Gray-White") });
			SfBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = Color.Transparent });
			SfBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(25d) });
			SfBorderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			Add("SfBorderStyle", SfBorderStyle);

			Style ProfileBorderStyle = new Style(typeof(SfBorder));
			ProfileBorderStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			ProfileBorderStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			ProfileBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderWidthProperty, Value = 1d });
			ProfileBorderStyle.Setters.Add(new Setter { Property = SfBorder.BorderColorProperty, Value = new DynamicResource("Gray-White") });
			ProfileBorderStyle.Setters.Add(new Setter { Property = SfBorder.CornerRadiusProperty, Value = new Thickness(20d) });
			Add("ProfileBorderStyle", ProfileBorderStyle);

			Style MessageIconStyle = new Style(typeof(Label));
			MessageIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
			MessageIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
			MessageIconStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			MessageIconStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
			MessageIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
			MessageIconStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = Device.RuntimePlatform == Device.iOS ? -1d : 1.5d });
			Add("MessageIconStyle", MessageIconStyle);

			Style MessageTextStyle = new Style(typeof(Label));
			MessageTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-800") });
			MessageTextStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			MessageTextStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
			MessageTextStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
			MessageTextStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = Device.RuntimePlatform == Device.iOS ? -1d : 1.5d });
			MessageTextStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Medium") });
			Add("MessageTextStyle", MessageTextStyle);

			Style TimeTextStyle = new Style(typeof(Label));
			TimeTextStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-700") });
			TimeTextStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			TimeTextStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.NoWrap });
			TimeTextStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 12d });
			TimeTextStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = Device.RuntimePlatform == Device.iOS ? -1d : 1.5d });
			TimeTextStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Regular") });
			Add("TimeTextStyle", TimeTextStyle);

			Style IconButtonStyle = new Style(typeof(SfButton));
			IconButtonStyle.Setters.Add(new Setter { Property = SfButton.TextColorProperty, Value = new DynamicResource("Gray-600") });
			IconButtonStyle.Setters.Add(new Setter { Property = SfButton.BackgroundColorProperty, Value = GetStaticResource("Transparent") });
			IconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
			IconButtonStyle.Setters.Add(new Setter { Property = SfButton.FontSizeProperty, Value = 18d });
			IconButtonStyle.Setters.Add(new Setter { Property = SfButton.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			IconButtonStyle.Setters.Add(new Setter { Property = SfButton.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
			IconButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			IconButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			IconButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 40d });
			IconButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 40d });
			Add("IconButtonStyle", IconButtonStyle);

			Style NotificationIconStyle = new Style(typeof(Label));
			NotificationIconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
			NotificationIconStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.End });
			NotificationIconStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.End });
			NotificationIconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
			NotificationIconStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
			Add("NotificationIconStyle", NotificationIconStyle);

			Style ChatMessageEditorStyle = new Style(typeof(BorderlessEditor));
			ChatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.TextColorProperty, Value = new DynamicResource("Gray-900") });
			ChatMessageEditorStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
			ChatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.FontSizeProperty, Value = 14d });
			ChatMessageEditorStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(5d, 0d) });
			ChatMessageEditorStyle.Setters.Add(new Setter { Property = Editor.PlaceholderColorProperty, Value = new DynamicResource("Gray-700") });
			Add("ChatMessageEditorStyle", ChatMessageEditorStyle);

			Style ProfileLabelStyle = new Style(typeof(Label));
			ProfileLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("Montserrat-Medium") });
			ProfileLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 16d });
			ProfileLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-900") });
			ProfileLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			ProfileLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
			ProfileLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
			ProfileLabelStyle.Setters.Add(new Setter { Property = Label.LineHeightProperty, Value = Device.RuntimePlatform == Device.iOS ? -1d : 1.5d });
			Add("ProfileLabelStyle", ProfileLabelStyle);

			Style ProfileIconLabelStyle = new Style(typeof(Label));
			ProfileIconLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("Gray-600") });
			ProfileIconLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 18d });
			ProfileIconLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			ProfileIconLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
			ProfileIconLabelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
			ProfileIconLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("FontIcons") });
			Add("ProfileIconLabelStyle", ProfileIconLabelStyle);

			Style SeparatorStyle = new Style(typeof(BoxView));
			SeparatorStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 1d });
			SeparatorStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("Gray-200") });
			Add("SeparatorStyle", SeparatorStyle);

			Style GradientViewStyle = new Style(typeof(SfGradientView));
			Setter GradientViewStyle_Setter0 = new Setter();
			GradientViewStyle_Setter0.Property = SfGradientView.BackgroundBrushProperty;
			SfLinearGradientBrush linearGradientBrush = new SfLinearGradientBrush();
			linearGradientBrush.SetValue(SfLinearGradientBrush.StartPointProperty, new PointTypeConverter().ConvertFromInvariantString("0, 0"));
			linearGradientBrush.SetValue(SfLinearGradientBrush.EndPointProperty, new PointTypeConverter().ConvertFromInvariantString("1, 1"));
			SfGradientStop sfGradientStop = new SfGradientStop();
			sfGradientStop.SetValue(SfGradientStop.OffsetProperty, 0d);
			((IDynamicResourceHandler)sfGradientStop).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryColor");
			linearGradientBrush.GradientStops.Add(sfGradientStop);
			SfGradientStop sfGradientStop2 = new SfGradientStop();
			sfGradientStop2.SetValue(SfGradientStop.OffsetProperty, 1d);
			((IDynamicResourceHandler)sfGradientStop2).SetDynamicResource(SfGradientStop.ColorProperty, "PrimaryGradient");
			linearGradientBrush.GradientStops.Add(sfGradientStop2);
			GradientViewStyle_Setter0.Value = linearGradientBrush;
			GradientViewStyle.Setters.Add(GradientViewStyle_Setter0);
			Add("GradientViewStyle", GradientViewStyle);
		}

		/// <summary>
		/// Checks this dictionary first, then application resources, and throws if neither has the
		/// key, which aborts InitializeComponent.
		/// </summary>
		private object GetStaticResource(string key)
		{
			object value;
			if (TryGetValue(key, out value))
				return value;
			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			throw new KeyNotFoundException($"StaticResource not found for key {key}");
		}
	}
}
