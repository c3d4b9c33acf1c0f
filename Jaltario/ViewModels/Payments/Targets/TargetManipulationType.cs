namespace Jaltario.ViewModels.Payments.Targets
{
    /// <summary>
    /// Создание или редактирование цели
    /// </summary>
    public enum TargetManipulationType
    {
        Create,
        Edit
    }
}
