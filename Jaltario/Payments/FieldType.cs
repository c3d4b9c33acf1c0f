namespace Jaltario.Payments
{
    /// <summary>
    /// The members are lowercase, so renaming one can change a name matched as text.
    /// </summary>
    public enum FieldType
    {
        none,
        list,
        set,
        date,
        number,
        text,
        money,
        calendar,
        integer,
        resource,
        boolean,
        agreement,
        custom,
        CardNumber,
        AccountNumber,
        AccountBIC,

        // The names the payment steps and field view models compare with; each one stands for the
        // wire type it is set to.
        List = list,
        Select = list,
        Resource = resource,
        Cards = resource,
        Date = date,
        Integer = integer,
        String = text,
        Amount = money,
        CalculatedAmount = number
    }
}
