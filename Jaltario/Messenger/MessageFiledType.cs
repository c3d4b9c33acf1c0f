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
        REGION,

        // Fields the chat registration names and leaves empty.
        ServiceVersion,
        Rejected,
        NNZ,

        // The names the chat registration uses for the fields above.
        UserName = FULL_NAME,
        Language = LANGUAGE,
        Theme = THEME,
        Phone = PHONE,
        Email = EMAIL,
        Captcha = CAPTCHA,
        DeviceType = CLIENT_TYPE,
        Location = REGION,
        FeedbackMessage = QUESTION,
        ServiceName = ORG_NAME
    }
}
