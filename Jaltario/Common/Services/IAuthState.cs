namespace Jaltario.Common.Services
{
    /// <summary>
    /// Состояния аутентификации.
    /// </summary>
    public enum AuthState
    {
        /// <summary>
        /// Неопределенное значение.
        /// </summary>
        None,

        /// <summary>
        /// Состояние ввода логина.
        /// </summary>
        LoginInputState,

        /// <summary>
        /// Состояние ввода номера карты.
        /// </summary>
        CardNumberInputState,

        /// <summary>
        /// Подтверждение по СМС.
        /// </summary>
        SmsConfirmState,

        /// <summary>
        /// Выбор ПИН.
        /// </summary>
        PinSelectState,

        /// <summary>
        /// Подтверждение ПИН.
        /// </summary>
        PinConfirmState,

        /// <summary>
        /// Состояние ввода ПИН.
        /// </summary>
        PinInputState,

        /// <summary>
        /// Состояние после ввода/подтверждения ПИНа (происходит отправка запроса на сервер).
        /// </summary>
        PinLoadingState,

        /// <summary>
        /// Состояние анимации приветствия.
        /// </summary>
        WelcomeAnimateState,

        /// <summary>
        /// Состояние с открыткой.
        /// </summary>
        PostcardState,

        /// <summary>
        /// Подготовка к анимации открытки.
        /// </summary>
        PostcardFromCoverToBackState,

        /// <summary>
        /// Подготовка к анимации открытки.
        /// </summary>
        PostcardFromBackToCoverState,

        /// <summary>
        /// Состояние вывода Captcha.
        /// </summary>
        InputCapthaState,

        /// <summary>
        /// Состояние с выбором города.
        /// </summary>
        RegionState,

        /// <summary>
        /// Состояние блокировки.
        /// </summary>
        BlockState,

        /// <summary>
        /// Регистрация завершена.
        /// </summary>
        RegistrationComplete,

        /// <summary>
        /// Авторизация завершена.
        /// </summary>
        AuthComplete,
        /// <summary>
        /// Other names the registration screen uses for the states above: its steps, the wait states
        /// of the postcard animation and the two success states.
        /// </summary>
        Unknown = None,
        FirstStep = LoginInputState,
        SecondStep = CardNumberInputState,
        ThirdStep = SmsConfirmState,
        FourthStep = PinSelectState,
        FifthStep = PinConfirmState,
        SixthStep = PinInputState,
        WaitForStep1 = PinLoadingState,
        WelcomeScreen = WelcomeAnimateState,
        WaitForStep3 = PostcardState,
        WaitForStep4 = PostcardFromCoverToBackState,
        WaitForStep5 = PostcardFromBackToCoverState,
        DefineRegion = RegionState,
        LoginSuccessesCreateState = RegistrationComplete,
        LoginSuccessesStartState = AuthComplete
    }

    /// <summary>
    /// Тип процедуры.
    /// </summary>
    public enum AuthType
    {
        /// <summary>
        /// Неопределенное значение.
        /// </summary>
        None,

        /// <summary>
        /// Авторизация.
        /// </summary>
        Auth,

        /// <summary>
        /// Регистрация.
        /// </summary>
        Registration
    }
}
