/*
 * View model for the email pop-up dialog. It holds the title, description, button text and button
 * action shown in the dialog, and each setter raises change notification only when the value
 * actually differs. The email input is the text field passed to the constructor, which the owning
 * widget fills and validates. ButtonOnClick simply runs whatever action the owner assigned and
 * does nothing when none is set. The owner can reassign these properties before each showing,
 * since nothing here resets them.
 */
using System;
using Jaltario.ViewModels.Workflow.Fields.Primitives;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov
{
    public class PopUpEmailViewModel : DialogViewModelBase
    {
        private string _title;
        private string _description;
        private string _buttonTitle;
        private Action _actionButtonOnClick;

        /// <summary>
        /// Заголовок.
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;

                _title = value;
                NotifyOfPropertyChange(() => Title);
            }
        }

        /// <summary>
        /// Описание.
        /// </summary>
        public string Description
        {
            get { return _description; }
            set
            {
                if (string.Equals(_description, value, StringComparison.Ordinal))
                    return;

                _description = value;
                NotifyOfPropertyChange(() => Description);
            }
        }

        /// <summary>
        /// Заголовок кнопки на которую кликают.
        /// </summary>
        public string ButtonTitle
        {
            get { return _buttonTitle; }
            set
            {
                if (string.Equals(_buttonTitle, value, StringComparison.Ordinal))
                    return;

                _buttonTitle = value;
                NotifyOfPropertyChange(() => ButtonTitle);
            }
        }

        /// <summary>
        /// Действие на кнопку.
        /// </summary>
        public Action ActionButtonOnClick
        {
            get { return _actionButtonOnClick; }
            set
            {
                // Delegate equality compares target and method, so a new closure object counts as
                // a change and is stored and notified.
                if (Equals(_actionButtonOnClick, value))
                    return;

                _actionButtonOnClick = value;
                NotifyOfPropertyChange(() => ActionButtonOnClick);
            }
        }

        /// <summary>
        /// Поле email.
        /// </summary>
        public TextPrimitiveField Email { get; }

        public void ButtonOnClick()
        {
            // The owner decides what the button does; in GosDocumentActionCustomWidget that is
            // validating the email, closing the dialog and raising an event.
            ActionButtonOnClick?.Invoke();
        }

        public PopUpEmailViewModel(TextPrimitiveField email)
        {
            Email = email;
        }
    }
}
