namespace Jaltario.Core.Validation
{
    /// <summary>
    /// When a failing rule is reported: on every value change, only when the field loses focus,
    /// or in both cases.
    /// </summary>
    public enum ValidateMode
    {
        Always,
        ChangingProperty,
        OnlyLosedFocus
    }
}
