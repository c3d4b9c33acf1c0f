/*
 * Item kinds for a resource-selection field widget; the default value is none.
 */
namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Core
{
	public enum SelectResourceFieldItemType 
	{
		none,
		card,
		account
	}
}
