/*
 * Adds attached behaviours to text fields: IsFocused moves keyboard focus into a TextBox or
 * PasswordBox, and IsCalculator turns a TextBox into a field fed by the shared CalculatorInputPane
 * instead of the soft keyboard. Focus drives the pane: gaining focus hides the system input pane,
 * switches the box to the calculator visual state, places the pane just under the box and shows
 * it, and losing focus hides it again. Currency and CalculatorMaxValue are only stored and read by
 * their accessors.
 */
using Jaltario.Components.Controls;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.ViewManagement;
using Windows.Devices;
using WinRTXamlToolkit.Controls.Extensions;

namespace Jaltario.Utils
{
	public static partial class TextBoxProperties
	{
		public static readonly DependencyProperty CurrencyProperty =
			DependencyProperty.RegisterAttached("Currency", typeof(string), typeof(TextBoxProperties), new PropertyMetadata(null));

		public static readonly DependencyProperty IsFocusedProperty =
			DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(TextBoxProperties), new PropertyMetadata(false));

		public static readonly DependencyProperty IsCalculatorProperty =
			DependencyProperty.RegisterAttached("IsCalculator", typeof(bool), typeof(TextBoxProperties), new PropertyMetadata(false, IsCalculatorChangedCallback));

		public static readonly DependencyProperty CalculatorMaxValueProperty =
			DependencyProperty.RegisterAttached("CalculatorMaxValue", typeof(double), typeof(TextBoxProperties), new PropertyMetadata(double.MaxValue, CalculatorMaxValueChangedCallback));

		public static string GetCurrency(DependencyObject obj)
		{
			return (string)obj.GetValue(CurrencyProperty);
		}

		public static void SetCurrency(DependencyObject obj, string value)
		{
			obj.SetValue(CurrencyProperty, value);
		}

		public static bool GetIsFocused(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsFocusedProperty);
		}

		/// <summary>
		/// Stores the flag first, then on true asks for keyboard focus; false only stores it and
		/// does not move focus away.
		/// </summary>
		public static void SetIsFocused(DependencyObject obj, bool value)
		{
			obj.SetValue(IsFocusedProperty, value);

			if (value)
			{
				(obj as TextBox)?.Focus(FocusState.Keyboard);
				(obj as PasswordBox)?.Focus(FocusState.Keyboard);
			}
		}

		#region Калькулятор

		/// <summary>
		/// SetIsCalculator writes the same value back, which does not change it and so does not
		/// fire this callback again.
		/// </summary>
		private static void IsCalculatorChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SetIsCalculator(d, (bool)e.NewValue);
		}

		/// <summary>
		/// A null object counts as not being a calculator field instead of throwing.
		/// </summary>
		public static bool GetIsCalculator(DependencyObject obj)
		{
			if (obj == null)
			{
				return false;
			}

			return (bool)obj.GetValue(IsCalculatorProperty);
		}

        public static void SetIsCalculator(DependencyObject obj, bool value)
		{
			obj.SetValue(IsCalculatorProperty, value);

			// Only true on a TextBox hooks the handlers; other elements just keep the stored flag.
			if (value)
			{
				var textBox = obj as TextBox;
				if (textBox != null)
				{
					SetTextBoxToCalculatorMode(textBox);
				}
			}
		}

        /// <summary>
        /// A calculator field keeps its caret at the end, opens the calculator pane when it gets focus
        /// and closes it when focus leaves; setting the mode twice hooks each handler once.
        /// </summary>
        private static void SetTextBoxToCalculatorMode(TextBox textBox)
        {
            textBox.SelectionChanged -= TextBoxSelectionChanged;
            textBox.SelectionChanged += TextBoxSelectionChanged;
            textBox.GotFocus -= CalculatorTextBoxGotFocus;
            textBox.GotFocus += CalculatorTextBoxGotFocus;
            textBox.LostFocus -= CalculatorTextBoxLostFocus;
            textBox.LostFocus += CalculatorTextBoxLostFocus;
        }

        private static void CalculatorTextBoxGotFocus(object sender, RoutedEventArgs e)
        {
            ShowCalculatorInputPane((TextBox)sender);
        }

        private static void CalculatorTextBoxLostFocus(object sender, RoutedEventArgs e)
        {
            CloseCalculatorInputPane((Control)sender);
        }

        /// <summary>
        /// Pins the caret to the end. Select itself raises SelectionChanged again, and the guard
        /// stops that second call: with text "125", a tap at index 1 selects (3,0), and the repeat
        /// sees start 3 and length 0 and returns.
        /// </summary>
        private static void TextBoxSelectionChanged(object sender, RoutedEventArgs e)
		{
			var textBox = sender as TextBox;
			if (textBox == null || (textBox.SelectionStart == textBox.Text.Length && textBox.SelectionLength == 0))
			{
				return;
			}

			textBox.Select(textBox.Text.Length, 0);
		}

		private static void ShowCalculatorInputPane(TextBox textBox)
		{
            Windows.UI.ViewManagement.InputPane.GetForCurrentView().TryHide();

			VisualStateManager.GoToState(textBox, "InputPaneCalculatorOpened", false);

            var textBoxTopLeft = textBox.GetBoundingRect();

			// Puts the pane 8 units below the box's bottom edge; a box with Top 100 and Height 32
			// gives 140.
			CalculatorInputPane.Instance.InputBlockYCoord = textBoxTopLeft.Top + textBoxTopLeft.Height + 8d;

			// Copies each text the pane reports into this box and moves the caret to the end.
			CalculatorInputPane.TextChangedEvent += (sender, e) =>
			{
				textBox.Text = e.Text;
				textBox.Select(textBox.Text.Length, 0);
			};

			CalculatorInputPane.Instance.ShowPaneForTextBox(textBox);
		}

		/// <summary>
		/// The visual state is reset only when a control is given; with no argument only the pane
		/// is hidden.
		/// </summary>
		private static void CloseCalculatorInputPane(Control textBox = null)
		{
			CalculatorInputPane.Instance.HidePane();

			if (textBox != null)
			{
				VisualStateManager.GoToState(textBox, "InputPaneCalculatorClosed", false);
			}
		}

		/// <summary>
		/// Writes the same value back, which leaves it unchanged, so the callback does not fire
		/// again.
		/// </summary>
		private static void CalculatorMaxValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			SetCalculatorMaxValue(d, (double)e.NewValue);
		}

		public static void SetCalculatorMaxValue(DependencyObject element, double value)
		{
			element.SetValue(CalculatorMaxValueProperty, value);
		}

		public static double GetCalculatorMaxValue(DependencyObject element)
		{
			return (double)element.GetValue(CalculatorMaxValueProperty);
		}

		#endregion
	}
}
