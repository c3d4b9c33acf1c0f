/*
 * Carries the hardware back-button event arguments, set once at construction.
 */
using Windows.Phone.UI.Input;

namespace Jaltario.Components
{
	public class BackPressedMessage
	{
		public BackPressedEventArgs Args { get; private set; }

		public BackPressedMessage(BackPressedEventArgs args)
		{
			Args = args;
		}
	}
}
