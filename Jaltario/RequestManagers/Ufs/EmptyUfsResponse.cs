/*
 * Empty body type for replies whose payload carries no fields.
 */
namespace Jaltario.RequestManagers.Ufs
{
	public class EmptyUfsResponse
	{ }
}
