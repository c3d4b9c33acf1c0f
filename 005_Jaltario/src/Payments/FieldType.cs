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
        custom
    }
}
