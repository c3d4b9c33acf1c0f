namespace Jaltario.Core.Validation.Manager
{
    /// <summary>
    /// An object whose validation errors can be read.
    /// </summary>
    public interface IDataValidation
    {
        IInfoDataValidation InfoValidation { get; }
    }
}
