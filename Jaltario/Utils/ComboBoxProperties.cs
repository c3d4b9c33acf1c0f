/*
 * Registers an attached DataTemplate property, null by default, that any DependencyObject can
 * carry; the accessors only store and read it, so its effect rests with whatever reads it.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Utils
{
	public static class ComboBoxProperties
	{
		public static readonly DependencyProperty AdditionalTemplateProperty =
		DependencyProperty.RegisterAttached("AdditionalTemplate", typeof(DataTemplate), typeof(ComboBoxProperties), new PropertyMetadata(null));

		public static DataTemplate GetAdditionalTemplate(DependencyObject obj)
		{
			return (DataTemplate)obj.GetValue(AdditionalTemplateProperty);
		}

		public static void SetAdditionalTemplate(DependencyObject obj, DataTemplate value)
		{
			obj.SetValue(AdditionalTemplateProperty, value);
		}
	}
}
