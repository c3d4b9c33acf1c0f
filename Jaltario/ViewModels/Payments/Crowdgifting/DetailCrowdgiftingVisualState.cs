namespace Jaltario.ViewModels.Payments.Crowdgifting
{
    /// <summary>
    /// Вид экрана сбора: входящий или неизвестный, активный или архивный
    /// </summary>
    public enum DetailCrowdgiftingVisualState
    {
        IncomingActive,
        IncomingArchive,
        UnknownActive,
        UnknownArchive
    }
}
