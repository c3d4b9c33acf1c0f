/*
 * Presents one workflow screen. SetScreen copies the screen's title, description and analytics
 * event name, SetFields replaces the field list, and SetReferences passes reference data to each
 * field that accepts it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;
using Jaltario.ViewModels.Workflow.Fields;
using Jaltario.Workflow;

namespace Jaltario.ViewModels.Workflow.Screens
{
	public class WorkflowScreenViewModel : ModelBase
	{
        private const string EventForAnalyticKey = "eventForAnalytic";
        
        private string _eventForAnalytic;

        public string EventForAnalytic => _eventForAnalytic;

		private ObservableCollection<IFieldViewModel> _fields;
		public ObservableCollection<IFieldViewModel> Fields
		{
			get { return _fields; }
			private set
			{
				// A new collection is never reference-equal to the old one, so every SetFields
				// call raises notification.
				if (Equals(_fields, value)) return;
				_fields = value;
				NotifyOfPropertyChange(() => Fields);
			}
		}

		private string _title;

		public string Title
		{
			get { return _title; }
			private set
			{
				if (string.Equals(_title, value, StringComparison.Ordinal)) return;
				_title = value;
				NotifyOfPropertyChange(() => Title);
			}
		}

		private string _description;

		public string Description
		{
			get { return _description; }
			private set
			{
				if (string.Equals(_description, value, StringComparison.Ordinal)) return;
				_description = value;
				NotifyOfPropertyChange(() => Description);
			}
		}

		public virtual void SetScreen(Screen screen)
		{
			Title = screen.Title;
			Description = screen.Description;

		    // When the properties are empty, the analytics event name keeps whatever value it had
		    // before.
		    if (!screen.Properties.IsEmpty())
            {
                screen.Properties.TryGetString(EventForAnalyticKey, out _eventForAnalytic);
            }
		}

		public virtual void SetFields(List<IFieldViewModel> fields)
		{
			Fields = new ObservableCollection<IFieldViewModel>(fields);
		}

		public virtual void SetReferences(Dictionary<string, Reference> references)
		{
			if (references == null) return;

			// SetFields must run first, because Fields stays null until then. Fields that do not
			// implement IFieldReferences are skipped.
			var listReferencesFields = Fields.OfType<IFieldReferences>();
			foreach (var listReference in listReferencesFields)
				listReference.SetReferences(references);
		}
	}
}
