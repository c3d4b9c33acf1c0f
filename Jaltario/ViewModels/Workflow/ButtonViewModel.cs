/*
 * Turns a workflow Event into a bindable button. Its name, type, title and description are copied
 * once; after that only IsEnabled changes and notifies the view.
 */
using Caliburn.Micro;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow
{
    /// <summary>
    /// Кнопка экрана сценария, построенная из события; нажатие отправляет событие по имени
    /// </summary>
    public class ButtonViewModel : PropertyChangedBase
    {
        private bool _isEnabled = true;

        /// <summary>
        /// A null event throws here, because its members are read directly. Later changes to the
        /// event are not seen.
        /// </summary>
        public ButtonViewModel(Event eventItem)
        {
            Name = eventItem.Name;
            EventType = eventItem.Type;
            Title = eventItem.Title;
            Description = eventItem.Description;
        }

        public string Name { get; }

        public EventType EventType { get; }

        public string Title { get; }

        public string Description { get; }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled == value)
                    return;
                _isEnabled = value;
                NotifyOfPropertyChange(() => IsEnabled);
            }
        }
    }
}
