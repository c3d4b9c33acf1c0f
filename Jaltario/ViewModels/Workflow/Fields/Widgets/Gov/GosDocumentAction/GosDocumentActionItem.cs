/*
 * Describes one action on a document, filled from a reference item by TrySetReference.
 * ActionOnClick is set from outside and is not touched by that method.
 */
using System;
using Jaltario.Core.Extensions;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Gov.GosDocumentAction
{
    public class GosDocumentActionItem
    {
        #region Properties
        public string ActionType { get; protected set; }
        public string Title { get; protected set; }
        public string Description { get; protected set; }
        public string ScreenTitle { get; protected set; }
        public string ScreenDescription { get; protected set; }
        public string EventButtonTitle { get; protected set; }
        public string EventName { get; protected set; }
        public Action ActionOnClick { get; set; }
        #endregion
        #region Methods
        /// <summary>
        /// Requires non-empty properties and an "actionType" value; all other properties are
        /// optional. The event button title and the event name must be both present or both absent,
        /// so "Send" with no event name returns false. Values are assigned only after every check
        /// passes, so a false return leaves the earlier values unchanged.
        /// </summary>
        public bool TrySetReference(ReferenceItem referenceItem)
        {
            if (referenceItem.Properties.IsEmpty())
                return false;

            string actionType;
            if (!referenceItem.Properties.TryGetString("actionType", out actionType))
                return false;

            // The title comes from the reference item itself, not from its properties.
            string title = referenceItem.Title;
            string description;
            referenceItem.Properties.TryGetString("description", out description);
            string screenTitle;
            referenceItem.Properties.TryGetString("screenTitle", out screenTitle);
            string screenDescription;
            referenceItem.Properties.TryGetString("screenDescription", out screenDescription);
            string eventButtonTitle;
            referenceItem.Properties.TryGetString("eventButtonTitle", out eventButtonTitle);
            string eventName;
            referenceItem.Properties.TryGetString("eventName", out eventName);
            // Empty text counts as absent, so an empty button title paired with an empty event
            // name is accepted.
            if ((string.IsNullOrEmpty(eventButtonTitle) != string.IsNullOrEmpty(eventName)))
                return false;

            this.ActionType = actionType;
            this.Title = title;
            this.Description = description;
            this.ScreenTitle = screenTitle;
            this.ScreenDescription = screenDescription;
            this.EventButtonTitle = eventButtonTitle;
            this.EventName = eventName;
            return true;
        }
        #endregion
    }
}
