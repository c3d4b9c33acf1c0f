namespace Jaltario.ViewModels.Alf
{
    /// <summary>
    /// Режим экрана операций анализа расходов
    /// </summary>
    public enum AlfOperationPageState
    {
        Normal,
        EditState,
        TransferState,
        DivideState,
        DivideTransferState
    }
}
