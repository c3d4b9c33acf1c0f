/*
 * Contracts shared by workflow field view models: a template key, a hook for validation errors and
 * a creation flag. Optional interfaces cover reference lookup, raising workflow events and sending
 * analytics, and the delegates above type those events.
 */
using Jaltario.RequestManagers.Ufs;

namespace Jaltario.ViewModels.Workflow.Fields
{
	public delegate void CallWorkflowEvent(string eventName);
	public delegate void SendAnalytics(params string[] eventParams);
	public delegate void MaskedChanged(bool newValue);

	public interface IFieldViewModel
	{
		string DataTemplateKey { get; }
		bool SetValidationException(UfsError error);
		bool IsCreate { get; }
	}

	public interface IFieldReferences
	{
		void SetReferences(System.Collections.Generic.Dictionary<string, Jaltario.Workflow.Reference> references);
	}

	public interface IWorkflowEventCalling
	{
		event CallWorkflowEvent CallWorkflowEvent;
	}

	public interface IFieldAnalytics
	{
		event SendAnalytics SendAnalytics;
	}
}
