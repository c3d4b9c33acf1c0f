/*
 * Shows a hyperlink whose click behaviour is chosen during setup from the widget's "type" and
 * "value" properties through HyperlinkStrategyBase.TryCreate. It also keeps an optional horizontal
 * alignment for the view. A click logs analytics and hands control to the strategy. Some
 * strategies call back into OnCallWorkflowEvent to raise the workflow event.
 */
using System;
using Jaltario.Core.Extensions;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    public class GosHyperlinkWidget : WidgetBase, IWorkflowEventCalling
    {
        private string _horizontalAlign;

        /// <inheritdoc/>
        public override string DataTemplateKey => "GosHyperlinkWidgetTemplate";

        /// <summary>
        /// Горизонтальная позиция.
        /// </summary>
        public string HorizontalAlign
        {
            get { return _horizontalAlign; }
            set
            {
                // Ordinal comparison skips the change notification when the same text is set
                // again.
                if (string.Equals(_horizontalAlign, value, StringComparison.Ordinal))
                    return;

                _horizontalAlign = value;
                NotifyOfPropertyChange(() => HorizontalAlign);
            }
        }

        /// <inheritdoc/>
        public event CallWorkflowEvent CallWorkflowEvent;

        protected HyperlinkStrategyBase Strategy;

        /// <inheritdoc/>
        protected override bool TrySetWidgetInternal(Jaltario.Workflow.Widget widget)
        {
            if (widget.Properties.IsEmpty())
                return false;

            // No matching type or an unusable value rejects the widget.
            if (!HyperlinkStrategyBase.TryCreate(widget, out Strategy))
                return false;

            string horizontalAlign;
            // A missing property yields null, which is still assigned and notified.
            widget.Properties.TryGetString("horizontalAlign", out horizontalAlign);
            HorizontalAlign = horizontalAlign;

            return true;
        }

        public void OnClick()
        {
            OnSendEventAnalytic("Click");

            Strategy?.Action(this);
        }

        /// <summary>
        /// Public so that a strategy holding the widget can raise the workflow event through it.
        /// </summary>
        public void OnCallWorkflowEvent(string eventName)
        {
            CallWorkflowEvent?.Invoke(eventName);
        }
    }
}
