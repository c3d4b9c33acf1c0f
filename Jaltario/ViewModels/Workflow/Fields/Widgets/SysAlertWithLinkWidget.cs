/*
 * Shows a warning built from a workflow widget. The first field supplies the title and text; the
 * url and linkTitle properties supply an optional link that OpenLink opens in the system browser.
 * The browser service is taken from the application container.
 */
using System;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Core;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Предупреждение со ссылкой: текст первого поля и ссылка (свойства linkTitle и url),
    /// открываемая в браузере
    /// </summary>
    public class SysAlertWithLinkWidget : WidgetBase
    {
        private readonly ISystemComponentsManager _systemComponentsManager;

        public override string DataTemplateKey => "SysAlertWithLinkWidgetTemplate";

        public SysAlertWithLinkWidget()
        {
            _systemComponentsManager = IoC.Get<ISystemComponentsManager>();
        }

        public string LinkTitle { get; private set; }

        public string LinkUrl { get; private set; }

        protected override bool TrySetWidgetInternal(Widget widget)
        {
            var field = widget.Fields?.FirstOrDefault();
            // A widget with no fields, or with an empty first value, is rejected with false.
            if (field == null || string.IsNullOrEmpty(field.Value))
                return false;

            // An empty field title keeps the Title set before.
            if (!string.IsNullOrEmpty(field.Title))
                Title = field.Title;
            Description = field.Value;

            string url;
            string linkTitle;
            // Only a well-formed absolute URI becomes a link. A relative or malformed url leaves
            // LinkUrl null, and then OpenLink does nothing. Without a non-empty linkTitle, the url
            // itself is the link text.
            if (widget.Properties != null && widget.Properties.TryGetString("url", out url) && Uri.IsWellFormedUriString(url, UriKind.Absolute))
            {
                LinkUrl = url;
                LinkTitle = widget.Properties.TryGetString("linkTitle", out linkTitle) && !string.IsNullOrEmpty(linkTitle) ? linkTitle : url;
            }

            return true;
        }

        public void OpenLink()
        {
            if (string.IsNullOrEmpty(LinkUrl))
                return;

            OnSendEventAnalytic("Link Click");
            _systemComponentsManager.BrowserStartAsync(new Uri(LinkUrl));
        }
    }
}
