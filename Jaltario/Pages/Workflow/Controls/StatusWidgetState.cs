namespace Jaltario.Pages.Workflow.Controls
{
    /// <summary>
    /// Состояние виджета статуса заявления
    /// </summary>
    public enum StatusWidgetState
    {
        Empty,
        Waiting,
        Done,
        Error
    }
}
