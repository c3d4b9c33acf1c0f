/*
 * Contract for a Kladr box field: placeholder text, emptiness, visibility and deactivation.
 */
namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
	public interface IKladrBoxField
	{
		string Placeholder { get; set; }

		bool IsEmpty { get; }
        void SetIsVisibility(bool value);
        void Deactivate();
	}
}
