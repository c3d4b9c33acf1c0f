using System;

namespace Jaltario.GeneralGroups
{
    /// <summary>
    /// Персонализованная группа.
    /// </summary>
    public interface IPersonalizedGroup : IGeneralGroup
    {
        /// <summary>
        /// Событие при изменении пустая ли группа.
        /// </summary>
        event EventHandler IsEmptyChanged;
    }
}
