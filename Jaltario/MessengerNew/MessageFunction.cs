namespace Jaltario.MessengerNew
{
    /// <summary>
    /// The values are explicit and fixed. The NotUsedEnum members keep the gaps so the later
    /// numbers stay aligned with the protocol.
    /// </summary>
    public enum MessageFunction
    {
        /// <summary>
        /// When a NotUsedEnum number is taken into use, rename that member and keep its number, as
        /// was done for 11, 13 and 14.
        /// </summary>
        Text = 0,
        Order = 1,
        Picture = 2,
        Product = 3,
        P2P = 4,
        /// <summary>
        /// Запрос перевода
        /// </summary>
        AskP2P = 5,
        /// <summary>
        /// NotUsedEnum 6, 7, 8, 10 and 15 stay as placeholders for their numbers.
        /// </summary>
        NotUsedEnum6 = 6, // //Список Функций для новой версии протокола
        NotUsedEnum7 = 7,
        NotUsedEnum8 = 8,
        /// <summary>
        /// New in 1.10.0
        /// </summary>
        CustomCard = 9,
        NotUsedEnum10 = 10,
        /// <summary>
        /// Сообщение об окончании групового платежа(для получателя со-платежа). Из NotUsedEnum11 перенесено в 1.12.0
        /// </summary>
        NewGroupMessage = 11,
        /// <summary>
        /// Сообщение из банка с картой(в группе)
        /// </summary>
        PostCard = 12,
        /// <summary>
        /// запрос на групповой платеж. Из NotUsedEnum13 перенесено в 1.12.0
        /// </summary>
        GroupPaymentRequest = 13,
        /// <summary>
        /// запрос на индивидуальный  платеж. Из NotUsedEnum14 перенесено в 1.12.0
        /// </summary>
        IndividualPaymentRequest = 14, 
        NotUsedEnum15 = 15,
        /// <summary>
        /// Новый тип сообщений для ответов от чат-бота
        /// </summary>
        ChatBotMessage = 16,

        // The name the chat uses for a text message.
        MessageTypeText = Text
    }
}
