/*
 * Shows TemplateName in NameTextBox and writes the user's edits back to TemplateName, keeping the
 * property and the text box in step in both directions.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;

namespace Jaltario.Components.Controls
{
    public sealed partial class PaymentHeaderTemplateControl
    {
        public PaymentHeaderTemplateControl()
        {
            InitializeComponent();
        }

		public static readonly DependencyProperty TemplateNameProperty =
			DependencyProperty.Register("TemplateName", typeof(string), typeof(PaymentHeaderTemplateControl), new PropertyMetadata(null, OnTemplateNameChanged));

		public string TemplateName
		{
			get { return (string)GetValue(TemplateNameProperty); }
			set { SetValue(TemplateNameProperty, value); }
		}

		private static void OnTemplateNameChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((PaymentHeaderTemplateControl)d).OnTemplateNameChanged((string)e.NewValue);
		}

		private void OnTemplateNameChanged(string newValue)
		{
			NameTextBox.Text = newValue;
		}

		private void NameTextBoxOnTextChanged(object sender, TextChangedEventArgs e)
		{
			// Skips the write when the text already equals TemplateName, as when the text was just
			// set from the property; a null TemplateName never matches, so it is replaced by the
			// text.
			if (!NameTextBox.Text.Equals(TemplateName))
			{
				TemplateName = NameTextBox.Text;
			}
		}
    }
}
