using System;
using Caliburn.Micro;
using Jaltario.Core;
using Jaltario.Core.Extensions;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    /// <summary>
    /// Стратегия действия при нажатии на ссылку.
    /// </summary>
    public abstract class HyperlinkStrategyBase
    {
        /// <summary>
        /// Выполнить.
        /// </summary>
        /// <param name="widget">Виджет для вызова событий.</param>
        public abstract void Action(GosHyperlinkWidget widget);

        /// <summary>
        /// Попытаться установить значение.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <returns>Успешность установки значения.</returns>
        public abstract bool TrySetValue(string value);

        /// <summary>
        /// Попытаться определить стратегию.
        /// </summary>
        /// <param name="widget">Виджет.</param>
        /// <param name="strategy">Результат. Определившаяся стратегия.</param>
        /// <returns>Успешность определения стратегии.</returns>
        public static bool TryCreate(Jaltario.Workflow.Widget widget, out HyperlinkStrategyBase strategy)
        {
            // The strategy is reset first, so on any false return the caller holds null and never
            // a partly set strategy.
            strategy = null;

            string type;
            if (!widget.Properties.TryGetString("type", out type))
                return false;

            switch (type)
            {
                case "web":
                    strategy = new WebHyperlinkStrategy();
                    break;

                case "wfEvent":
                    strategy = new WfEventHyperlinkStrategy();
                    break;

                // deeplink is recognized, but its TrySetValue always returns false, so widgets of
                // this type are always rejected.
                case "deeplink":
                    strategy = new DeeplinkHyperlinkStrategy();
                    break;

                default:
                    return false;
            }

            string value;
            // A value property is required for every type, and each strategy validates it in its
            // own way.
            if (!widget.Properties.TryGetString("value", out value))
                return false;

            if (!strategy.TrySetValue(value))
                return false;

            return true;
        }
    }

    /// <summary>
    /// Стратегия действия при нажатии на веб ссылку.
    /// </summary>
    public class WebHyperlinkStrategy : HyperlinkStrategyBase
    {
        protected readonly ISystemComponentsManager SystemComponentsManager;
        protected Uri Uri;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public WebHyperlinkStrategy()
        {
            SystemComponentsManager = IoC.Get<ISystemComponentsManager>();
        }

        /// <inheritdoc/>
        public async override void Action(GosHyperlinkWidget widget)
        {
            await SystemComponentsManager.BrowserStartAsync(Uri);
        }

        /// <inheritdoc/>
        public override bool TrySetValue(string value)
        {
            // RelativeOrAbsolute accepts relative strings too. Only strings that cannot be parsed
            // at all are rejected.
            return Uri.TryCreate(value, UriKind.RelativeOrAbsolute, out Uri);
        }
    }

    /// <summary>
    /// Стратегия действия при нажатии на воркфлоу ссылку.
    /// </summary>
    public class WfEventHyperlinkStrategy : HyperlinkStrategyBase
    {
        protected string Value;

        /// <inheritdoc/>
        public override void Action(GosHyperlinkWidget widget)
        {
            widget.OnCallWorkflowEvent(Value);
        }

        /// <inheritdoc/>
        public override bool TrySetValue(string value)
        {
            // Any string is accepted as the event name, including an empty one.
            Value = value;
            return true;
        }
    }

    /// <summary>
    /// Стратегия действия при нажатии на диплинк.
    /// </summary>
    public class DeeplinkHyperlinkStrategy : HyperlinkStrategyBase
    {
        /// <inheritdoc/>
        public override void Action(GosHyperlinkWidget widget)
        {
        }

        /// <inheritdoc/>
        public override bool TrySetValue(string value)
        {
            return false;
        }
    }
}
