/*
 * Turns a document into display values for a list item. The constructor copies the id, product
 * name, status, status icon URL and type. It sets the last-edited text only when the raw date can
 * be parsed.
 */
using System;
using System.Globalization;
using Jaltario.Common.Utils;
using Jaltario.Gosuslugi;

namespace Jaltario.ViewModels.Gosuslugi
{
    public class DocumentModel
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Status { get; set; }
        public DocumentType DocumentType { get; set; }
        public string LastEdited { get; set; }
        public string ImageSource { get; set; }

        public DocumentModel(Document document)
        {
            Id = document.Id;
            Title = document.Product.Name;
            // A document with no status description is shown with a fixed localized label instead
            // of null.
            Status = document.StatusDescription ?? LocalizeStrings.Get("Черновик");
            ImageSource = ImageUrlHelper.GetGovDocumentStatusIconUrl(document);
            DocumentType = document.Type;

            DateTime date;
            // The raw value is parsed with the invariant culture. If parsing fails, LastEdited
            // stays null. On success, the date is converted to local time and shown after a
            // localized prefix in dd.MM.yy form.
            if (DateTime.TryParse(document.LastEdited, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                LastEdited = string.Format("{0} {1:dd.MM.yy}", LocalizeStrings.Get("Последние изменение"),
                    date.ToLocalTime());
            }
        }
    }
}
