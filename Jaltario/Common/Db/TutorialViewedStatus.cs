using System.Xml.Serialization;


namespace Jaltario.Common.Db
{
    /// <summary>
    /// Tutorial outcome; the stored values 0 and 1 must not change.
    /// </summary>
    public enum TutorialViewedStatus
    {
        /// <summary>
        /// Проходил
        /// </summary>
        Showed = 0,

        /// <summary>
        /// Отменил
        /// </summary>
        Skip = 1
    }
}
