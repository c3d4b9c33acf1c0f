/*
 * Exposes chat registration steps; the captcha image is read through CaptchaImage, and
 * RegisterEndAsync takes the captcha text and returns a string.
 */
using System.Threading.Tasks;
using Windows.UI.Xaml.Media.Imaging;

namespace Jaltario.Messenger
{
	public interface IMessengerChatRegistrator
	{
		WriteableBitmap CaptchaImage { get; }

		Task<bool> GetUfsSessionAsync();
		Task<bool> InitializeFieldsAsync();
		bool IsCaptcha();
		Task<string> RegisterEndAsync(string captcha);
		Task<bool> HistoryRequestAsync(int page = 0);
	}
}
