/*
 * Search page states: idle, idle for auto-payment, typing, results found, nothing found.
 */
namespace Jaltario.ViewModels.Search
{
	public enum SearchServisePageState
	{
		Normal,
        NormalForAutoPayment,
		ActiveInput,
		FoundResult,
		NotFoundResult
	}
}
