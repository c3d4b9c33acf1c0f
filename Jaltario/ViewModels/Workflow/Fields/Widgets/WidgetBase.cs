using Jaltario.Common.Models;
using Jaltario.RequestManagers.Ufs;
using Jaltario.Workflow;
using Windows.UI.Xaml;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Base for the view models of server widgets: one view model stands in for all the fields of a
    /// widget. The title and description come from the widget and each subclass may replace them
    /// from its fields.
    /// </summary>
    public abstract class WidgetBase : ModelBase, IFieldViewModel, IFieldAnalytics
    {
        private string _title;
        private string _description;
        private bool _isSetWidget;

        public abstract string DataTemplateKey { get; }

        /// <summary>
        /// The scenario screen adds its own event name in front of the parts a widget reports.
        /// </summary>
        public event SendAnalytics SendAnalytics;

        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value))
                    return;
                _title = value;
                NotifyOfPropertyChange("Title");
            }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value))
                    return;
                _description = value;
                NotifyOfPropertyChange("DescriptionVisibility");
                NotifyOfPropertyChange("Description");
            }
        }

        public Visibility DescriptionVisibility
        {
            get { return string.IsNullOrEmpty(Description) ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// True only after TrySetWidget has run and TrySetWidgetInternal accepted the widget.
        /// </summary>
        public bool IsCreate
        {
            get { return _isSetWidget; }
        }

        public virtual bool SetValidationException(UfsError error)
        {
            return false;
        }

        public bool TrySetWidget(Widget widget)
        {
            if (widget == null)
                return false;

            Title = widget.Title;
            Description = widget.Description;

            _isSetWidget = TrySetWidgetInternal(widget);
            NotifyOfPropertyChange("IsCreate");
            return _isSetWidget;
        }

        protected abstract bool TrySetWidgetInternal(Widget widget);

        protected void OnSendEventAnalytic(params string[] eventParts)
        {
            SendAnalytics?.Invoke(eventParts);
        }
    }
}
