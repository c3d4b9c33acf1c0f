/*
 * Names two tabs, Account (0) and Phone (1); Account is the value of an unset field.
 */
namespace Jaltario.Payments
{
    public enum SelectedTab
    {
        Account,
        Phone
    }
}
