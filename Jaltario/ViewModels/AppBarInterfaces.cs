namespace Jaltario.ViewModels
{
    /// <summary>
    /// Экран меню с кнопкой "Карта" в панели приложения
    /// </summary>
    public interface IAppBarMapable
    {
        void AppBarButtonMapClick();
    }

    /// <summary>
    /// Экран меню с кнопкой анализа расходов в панели приложения
    /// </summary>
    public interface IAppBarAlfable
    {
        void AppBarButtonAlfClick();
    }

    /// <summary>
    /// Экран меню с кнопкой "Профиль" в панели приложения
    /// </summary>
    public interface IAppBarProfileable
    {
        void AppBarButtonProfileClick();
    }

    /// <summary>
    /// Экран меню с кнопкой "Поиск" в панели приложения
    /// </summary>
    public interface IAppBarSearcheable
    {
        void AppBarButtonSearchClick();
    }

    /// <summary>
    /// Экран меню с кнопкой "Обновить" в панели приложения
    /// </summary>
    public interface IAppBarRefreshable
    {
        void AppBarButtonRefreshClick();
    }
}
