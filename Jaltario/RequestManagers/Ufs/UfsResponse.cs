/*
 * Pairs a request's typed result with an error object that describes any failure.
 */
namespace Jaltario.RequestManagers.Ufs
{
	public struct UfsResponse<T>
	{
		public T Result { get; set; }

		public UfsResponseError Error { get; set; }
	}
}
