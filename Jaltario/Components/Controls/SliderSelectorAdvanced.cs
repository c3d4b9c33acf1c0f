/*
 * A Slider that shows StartText and EndText in two named text blocks of its template. Changes to
 * either property are written to its block when that block exists. OnApplyTemplate finds the
 * blocks and then writes the current values, which covers values set before the template was
 * applied.
 */
using Jaltario.Platform;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace Jaltario.Components.Controls
{
    public class SliderSelectorAdvanced : Slider
    {      
        public SliderSelectorAdvanced()
        {
            // Makes the control use the default style keyed to this type rather than the plain
            // Slider style.
            DefaultStyleKey = typeof(SliderSelectorAdvanced);
        }
		
		TextBlock _startTextBlock;
		TextBlock _endTextBlock;

		protected override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			// If a lookup gives null, UpdateExtremeText does nothing for that block.
			_startTextBlock = this.FindChild<TextBlock>("StartTextBlock");
			_endTextBlock = this.FindChild<TextBlock>("EndTextBlock");

			UpdateExtremeText(StartText, true);
			UpdateExtremeText(EndText, false);
		}

		#region props

		public static readonly DependencyProperty StartTextProperty =
			DependencyProperty.Register("StartText", typeof(string), typeof(SliderSelectorAdvanced), new PropertyMetadata(null, OnStartTextChanged));

		public string StartText
		{
			get { return (string)GetValue(StartTextProperty); }
			set { SetValue(StartTextProperty, value); }
		}

		private static void OnStartTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((SliderSelectorAdvanced)d).UpdateExtremeText((string)e.NewValue, true);
		}

		public static readonly DependencyProperty EndTextProperty =
			DependencyProperty.Register("EndText", typeof(string), typeof(SliderSelectorAdvanced), new PropertyMetadata(null, OnEndTextChanged));

		public string EndText
		{
			get { return (string)GetValue(EndTextProperty); }
			set { SetValue(EndTextProperty, value); }
		}

		private static void OnEndTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((SliderSelectorAdvanced)d).UpdateExtremeText((string)e.NewValue, false);
		}

		private void UpdateExtremeText(string value, bool isStartTextBlock)
		{
			var currentTextBlock = isStartTextBlock ? _startTextBlock : _endTextBlock;
			// Null or empty values are ignored, so clearing StartText or EndText leaves the
			// previous label on screen.
			if (currentTextBlock != null && !string.IsNullOrEmpty(value))
			{
				currentTextBlock.Text = value;
			}
		}

		#endregion
    }
}
