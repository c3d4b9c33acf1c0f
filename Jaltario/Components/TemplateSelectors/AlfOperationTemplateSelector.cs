/*
 * Picks the template from the runtime type of the new content: separators get SeparatorTemplate,
 * and everything else, null included, gets OperationTemplate.
 */
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

using Jaltario.Alf;
using Jaltario.ViewModels.Alf;

namespace Jaltario.Components.TemplateSelectors
{
	public class AlfOperationTemplateSelector : ContentControl
	{
		public DataTemplate OperationTemplate { get; set; }

		public DataTemplate SeparatorTemplate { get; set; }

		/// <summary>
		/// Runs the base handler first, then overwrites ContentTemplate on every content change.
		/// </summary>
		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);

			if (newContent is AlfOperation)
			{
				ContentTemplate = OperationTemplate;
			}
			else if (newContent is AlfCategorySeparator)
			{
				ContentTemplate = SeparatorTemplate;
			}
			else
			{
				ContentTemplate = OperationTemplate;
			}
		}
	}
}
