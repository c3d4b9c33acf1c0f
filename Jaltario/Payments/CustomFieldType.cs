namespace Jaltario.Payments
{
    /// <summary>
    /// Тип настраеваемого поля в разделе "Переводы" 
    /// </summary>
    public enum CustomFieldType
    {
        /// <summary>
        /// none is 0. The values follow declaration order, so append new field types at the end.
        /// The lowercase names, including boolean, are kept exactly as written.
        /// </summary>
        none,
        /// <summary>
        /// Кнопка: "Далее".
        /// </summary>
        buttonNext,
        /// <summary>
        /// Кнопка: "Оплатить".
        /// </summary>
        buttonPayment,
        /// <summary>
        /// Кнопка: "Блокировать".
        /// </summary>
        buttonBlock,
        /// <summary>
        /// Дата закрытия вклада.
        /// </summary>
        closeDate,
        /// <summary>
        /// Элемент выбора карты с последующим выбором телефона карты
        /// </summary>
        cardPhonePicker,
        /// <summary>
        /// Информация о банк получателя.
        /// </summary>
        bankInfo,
        /// <summary>
        /// Покупка/Продажа суммы ценной бумаги в обезличенных металлических счетах
        /// </summary>
        buySellAmount,
        /// <summary>
        /// Кнопка: "Повторить платеж".
        /// </summary>
        buttonRepeat,
        /// <summary>
        /// Поле ввода кодового слова для идентификации получателя CONTACT.
        /// </summary>
        p2pMessage,
        /// <summary>
        /// Поле выбора возможно ли взымание комиссии банком.
        /// </summary>
        boolean,
        /// <summary>
        /// Поле ввода кода перевода.
        /// </summary>
        operationCode,
        /// <summary>
        /// Кнопка: "Оплатить и повторять".
        /// </summary>
        buttonNextRepeat,
        /// <summary>
        /// Кнопка: "Сохранить автоплатеж".
        /// </summary>
        buttonSaveAutoPayment,
        /// <summary>
        /// Поле для ввода номера телфоона в переводе на кошелек
        /// </summary>
        walletPhone,
        /// <summary>
        /// Кастомная строка для отображения целевых вкладов
        /// </summary>
        customStringNotEditable,
        /// <summary>
        /// Кастомная строка для отображения счетов по вкладу (накопительных/расчетных) в открытии вкладов
        /// </summary>
        accountOpeningString
    }
}
