/*
 * Describes a service state, with None (0) as the value of an unset field.
 */
namespace Jaltario.Telecom
{
    public enum ServiceState
    {
        None,
        Normal,
        NotUse,
        Spent
    }
}
