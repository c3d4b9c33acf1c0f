namespace Jaltario.Pages.MessengerNew.Common
{
    /// <summary>
    /// Куда добавить сообщение в ленту: First - в начало (новые сообщения), Last - в конец (история)
    /// </summary>
    public enum MessagePosition
    {
        First,
        Last
    }
}
