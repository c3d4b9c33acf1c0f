using Jaltario.Core.Interfaces;

namespace Jaltario.Common
{
    /// <summary>
    /// Registers services as ICleanable and clears them all at a given cleaning level.
    /// </summary>
    public interface ICleaningManager
    {
        /// <summary>
        /// Добавляем новый сервис в IoC контейнер и регистрируем его на ICleanable.
        /// Этот метод можно вызывать многократно с одинаковыми параметрами. Дубликаты НЕ создаются.
        /// </summary>
        /// <typeparam name="TService">Интерфейс</typeparam>
        /// <typeparam name="TImplementation">Реализация</typeparam>
        void AddObject<TService, TImplementation>();

        /// <summary>
        /// Добавляем новый сервис в IoC контейнер и регистрируем его на ICleanable.
        /// Этот метод можно вызывать многократно с одинаковыми параметрами. Дубликаты НЕ создаются.
        /// </summary>
        /// <param name="instance">Реализация</param>
        void AddObject<TService>(TService instance);

        /// <summary>
        /// Passes the level to each registered ICleanable; higher levels clear more, as AlfManager
        /// does at Second.
        /// </summary>
        void Clean(CleaningState state);

        /// <summary>
        /// Clears what the ERIB session left: Logout calls it with the defaults, AuthService.Reset
        /// with the partial level and whether the user was logged in.
        /// </summary>
        void CleanEribCache(CleaningState state = CleaningState.LogOut, bool isLogined = false);
    }
}
