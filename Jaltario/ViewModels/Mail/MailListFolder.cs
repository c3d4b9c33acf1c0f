namespace Jaltario.ViewModels.Mail
{
    /// <summary>
    /// Папка писем: входящие, отправленные, архив
    /// </summary>
    public enum MailListFolder
    {
        inbox,
        send,
        archive
    }
}
