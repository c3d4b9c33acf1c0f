/*
 * Barcode scanning progress: nothing yet, waiting for a scan, or succeeded.
 */
namespace Jaltario.ViewModels.Promotion
{
	public enum BarcodeStatus
	{
		None,
		WaitScaning,
		Success
	}
}
