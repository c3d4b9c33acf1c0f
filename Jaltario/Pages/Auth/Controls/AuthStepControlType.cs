namespace Jaltario.Pages.Auth.Controls
{
    /// <summary>
    /// Число шагов индикатора ввода ПИН-кода
    /// </summary>
    public enum AuthStepControlType
    {
        With3Steps,
        With4Steps
    }
}
