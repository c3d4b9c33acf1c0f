/*
 * Carries an unread push count, which can also be changed after construction.
 */
namespace Jaltario.Components
{
	public class PushUnreadCountMessage
	{
		public int Count { get; set; }

		public PushUnreadCountMessage(int count)
		{
			Count = count;
		}
	}
}
