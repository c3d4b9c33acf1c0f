namespace Jaltario.ViewModels.Workflow.Fields.Widgets.Kladr
{
    /// <summary>
    /// Уровень кода КЛАДР. Значения совпадают с индексами полей адреса (город 1, улица 2, дом 3).
    /// </summary>
    public enum KladrIdLevel
    {
        None = 0,
        City = 1,
        Street = 2,
        House = 3
    }
}
