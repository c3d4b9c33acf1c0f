namespace Jaltario.Messenger
{
    public enum MessageFiledType
    {
        /// <summary>
        /// There is no none member, so FULL_NAME is 0 and is also the value of an unset field.
        /// </summary>
        FULL_NAME,
        LANGUAGE,
        THEME,
        PHONE,
        EMAIL,
        CAPTCHA,
        CLIENT_TYPE,
        INN,
        KPP,
        ORG_NAME,
        QUESTION,
        AGREEMENT,
        REGION
    }
}
