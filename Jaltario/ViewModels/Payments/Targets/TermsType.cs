namespace Jaltario.ViewModels.Payments.Targets
{
    /// <summary>
    /// Показываемые условия: основные или дополнительные
    /// </summary>
    public enum TermsType
    {
        Main,
        Additional
    }
}
