/*
 * Backs a modal pop-up with a title, a text and one button. The button and the back key both close
 * it through the window manager. Each text property notifies only when its value changes under
 * ordinal comparison.
 */
using System;
using Jaltario.Common;
using Jaltario.Common.Utils;
using Jaltario.Components;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Всплывающее окно с заголовком и текстом; кнопка и кнопка "назад" закрывают окно
    /// </summary>
    public class PopUpTextMessageViewModel : DialogViewModelBase
    {
        private readonly IWindowManager _windowManager;
        private string _title;
        private string _text;
        /// <summary>
        /// Holds a localized default caption until a widget supplies its own.
        /// </summary>
        private string _buttonTitle = LocalizeStrings.Get("Понятно");

        /// <summary>
        /// Built by the scenario converter's own container, which holds no services, so the window
        /// manager comes from the application container.
        /// </summary>
        public PopUpTextMessageViewModel()
        {
            _windowManager = Caliburn.Micro.IoC.Get<IWindowManager>();
        }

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

        public string Text
        {
            get { return _text; }
            set
            {
                if (string.Equals(_text, value, StringComparison.Ordinal))
                    return;
                _text = value;
                NotifyOfPropertyChange(() => Text);
            }
        }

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

        public void ButtonOnClick()
        {
            _windowManager.Close(this);
        }

        public override void Handle(BackPressedMessage message)
        {
            // A back press that some other handler already handled is left alone. Otherwise it is
            // marked handled, so the page under the pop-up does not react too, and the pop-up
            // closes.
            if (message.Args.Handled)
                return;
            message.Args.Handled = true;
            _windowManager.Close(this);
        }
    }
}
