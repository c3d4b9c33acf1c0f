/*
 * Drives VisualStateManager from an attached string: a changed value or a call to SetValue moves a
 * Control to the named state with transitions, dispatched to the UI thread through
 * Caliburn.Micro's Execute.OnUIThreadAsync.
 */
using Caliburn.Micro;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Utils
{
	public static class VisualState
	{
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.RegisterAttached("Value", typeof(string), typeof(VisualState), new PropertyMetadata(string.Empty, ValuePropertyChanged));

		private static async void ValuePropertyChanged(DependencyObject element, DependencyPropertyChangedEventArgs e)
		{
		    var control = element as Control;
            var newState = e?.NewValue?.ToString();
            if (control != null && !string.IsNullOrEmpty(newState))
			{
				await Execute.OnUIThreadAsync(() => VisualStateManager.GoToState(control, newState, true));
			}
		}

		/// <summary>
		/// Transitions without storing the value, so GetValue keeps the old one; unlike the
		/// callback, it lets an empty string through.
		/// </summary>
		public static async void SetValue(DependencyObject element, string value)
		{
		    var control = element as Control;
			if (control != null && value != null)
			{
				await Execute.OnUIThreadAsync(() => VisualStateManager.GoToState(control, value, true));
			}
		}

		public static string GetValue(DependencyObject element)
		{
			return (string)element.GetValue(ValueProperty);
		}
	}
}
