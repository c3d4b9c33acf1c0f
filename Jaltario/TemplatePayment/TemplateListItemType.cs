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
        contact,
        /// <summary>
        /// Values the callers name that the list above lacks.
        /// </summary>
        P2PLink,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Contact = contact,
        ContactLink = contact,
        TemplateLink = erib
    }
}
