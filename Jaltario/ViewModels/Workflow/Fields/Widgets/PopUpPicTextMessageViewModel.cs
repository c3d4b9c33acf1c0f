/*
 * Adds an image address to the text pop-up. ImageUrl notifies only when the value differs under a
 * case-sensitive ordinal comparison.
 */
using System;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets
{
    /// <summary>
    /// Всплывающее окно с картинкой над заголовком и текстом
    /// </summary>
    public class PopUpPicTextMessageViewModel : PopUpTextMessageViewModel
    {
        private string _imageUrl;


        public string ImageUrl
        {
            get { return _imageUrl; }
            set
            {
                if (string.Equals(_imageUrl, value, StringComparison.Ordinal))
                    return;
                _imageUrl = value;
                NotifyOfPropertyChange(() => ImageUrl);
            }
        }
    }
}
