/*
 * Picks a workflow field's template by looking up its DataTemplateKey in a resource dictionary:
 * FieldResources if set, otherwise the current page's resources.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Jaltario.ViewModels.Workflow.Fields;

namespace Jaltario.Components.TemplateSelectors
{
	public class WorkflowTemplateSelector : ContentControl
	{
		#region Public properties

		public ResourceDictionary FieldResources { get; set; }

		public DataTemplate DefaultFieldTemplate { get; set; }

		#endregion Public properties

		#region Overrides

		protected override void OnContentChanged(object oldContent, object newContent)
		{
			var field = newContent as IFieldViewModel;
			if (field == null)
				return;

			var resources = FieldResources ?? GetPageResources();
			if (resources == null)
				return;

			object template;
			// A missing key falls back to DefaultFieldTemplate; a non-field content or no
			// dictionary leaves ContentTemplate unchanged.
			if (resources.TryGetValue(field.DataTemplateKey, out template))
			{
				ContentTemplate = (DataTemplate)template;
			}
			else
			{
				ContentTemplate = DefaultFieldTemplate;
			}
		}

		#endregion Overrides

		#region Private methods

		private ResourceDictionary GetPageResources()
		{
			// Yields resources only when the window content is a Frame showing a Page; otherwise
			// null.
			return (Window.Current.Content as Frame)?.Content is Page page
				? page.Resources
				: null;
		}

		#endregion Private methods
	}
}
