/*
 * Turns a workflow widget into a styled text block, taking the text from its first Header field
 * and the styling from optional string properties. TrySetWidgetInternal fills each bindable
 * property, and each setter raises change notification only on an ordinal difference. SetMargin
 * maps named top and bottom offsets to pixel values.
 */
using System;
using System.Linq;
using Jaltario.Core.Extensions;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
	public class CustomTextInfoWidget : WidgetBase
	{
        public override string DataTemplateKey => $"CustomTextInfoWidgetTemplate";

        private string _textColor;
        public string TextColor
        {
            get { return _textColor; }
            set
            {
                if (string.Equals(_textColor, value, StringComparison.Ordinal)) return;
                _textColor = value;
                NotifyOfPropertyChange(() => TextColor);
            }
        }
        
        private string _fontSize;
        public string FontSize
        {
            get { return _fontSize; }
            set
            {
                if (string.Equals(_fontSize, value, StringComparison.Ordinal)) return;
                _fontSize = value;
                NotifyOfPropertyChange(() => FontSize);
            }
        }
        
        private string _fontWeight;
        public string FontWeight
        {
            get { return _fontWeight; }
            set
            {
                if (string.Equals(_fontWeight, value, StringComparison.Ordinal)) return;
                _fontWeight = value;
                NotifyOfPropertyChange(() => FontWeight);
            }
        }
        
        private string _horizontalAlign;
        public string HorizontalAlign
        {
            get { return _horizontalAlign; }
            set
            {
                if (string.Equals(_horizontalAlign, value, StringComparison.Ordinal)) return;
                _horizontalAlign = value;
                NotifyOfPropertyChange(() => HorizontalAlign);
            }
        }

        private string _margin;
        public string Margin
        {
            get { return _margin; }
            set
            {
                if (string.Equals(_margin, value, StringComparison.Ordinal)) return;
                _margin = value;
                NotifyOfPropertyChange(() => Margin);
            }
        }

        protected override bool TrySetWidgetInternal(Widget widget)
		{
			// A widget with no fields, or with no Header field, is rejected and leaves every
			// property unchanged.
			if (widget.Fields.IsEmpty())
			{
				return false;
			}

			var titleField = widget.Fields.FirstOrDefault(f => f.Type == FieldType.Header);
			
			if (titleField == null)
			{
				return false;
			}

			Title = titleField.Value;
			
			// When Properties is null the conditional call is skipped, and the property receives
			// the empty string.
			var textColor = string.Empty;
            widget.Properties?.TryGetString("textColor", out textColor);
            TextColor = textColor;
            
			var fontSize = string.Empty;
            widget.Properties?.TryGetString("fontSize", out fontSize);
            FontSize = fontSize;
            
			var fontWeight = string.Empty;
            widget.Properties?.TryGetString("fontWeight", out fontWeight);
            FontWeight = fontWeight;
            
			var horizontalAlign = string.Empty;
            widget.Properties?.TryGetString("horizontalAlign", out horizontalAlign);
            HorizontalAlign = horizontalAlign;
            
            SetMargin(widget);

			return true;
		}

        private void SetMargin(Widget widget)
        {
            var offsetBottom = string.Empty;
            var headerOffsetBottom = "medium";
            // Comparing with true makes a null Properties, or a false result from TryGetString,
            // fall back to the default name.
            if (widget.Properties?.TryGetString("offsetBottom", out offsetBottom) == true)
            {
                headerOffsetBottom = offsetBottom;
            }
            var bottomOffset = GetOffset(headerOffsetBottom);
            
            var offsetTop = string.Empty;
            var headerOffsetTop = "small";
            if (widget.Properties?.TryGetString("offsetTop", out offsetTop) == true)
            {
                headerOffsetTop = offsetTop;
            }
            var topOffset = GetOffset(headerOffsetTop);
            
            // The thickness order is left, top, right, bottom, so only vertical spacing varies.
            // With no offset properties the margin is "0 6 0 12", and offsetTop "Large" gives "0
            // 18 0 12".
            Margin = $"0 {topOffset} 0 {bottomOffset}";
        }

        private int GetOffset(string key)
        {
            // Matching ignores case, and any unrecognised name yields 12, the same as "medium".
            switch (key.ToLower())
            {
                case "x-small": return 0;
                case "small": return 6;
                case "medium": return 12;
                case "large": return 18;
                case "x-large": return 24;
            }

            return 12;
        }
    }
}
