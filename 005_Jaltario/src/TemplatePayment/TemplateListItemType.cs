namespace Jaltario.TemplatePayment
{
    /// <summary>
    /// none is first, so it is the default value, 0.
    /// </summary>
    public enum TemplateListItemType
    {
        none,
        erib,
        sms,
        contact
    }
}
