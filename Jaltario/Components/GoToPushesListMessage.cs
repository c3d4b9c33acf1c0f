/*
 * Holds no data, so an instance carries nothing beyond its type.
 */
namespace Jaltario.Components
{
	public class GoToPushesListMessage
	{
		public GoToPushesListMessage()
		{
		}

	}
}
