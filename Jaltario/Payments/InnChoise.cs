/*
 * Has two members whose names differ only by case: INN is 0 and inn is 1.
 */
namespace Jaltario.Payments
{
    public enum InnChoise
    {
        INN,
        inn
    }
}
