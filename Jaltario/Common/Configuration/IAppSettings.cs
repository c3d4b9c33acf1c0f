using Jaltario.Core;
using Jaltario.Map;

namespace Jaltario.Common.Configuration
{
    /// <summary>
    /// Device-level settings kept across logins.
    /// </summary>
    public interface IAppSettings
    {
        bool GpsSetting { get; set; }
        bool CameraSetting { get; set; }
        bool ContactsSetting { get; set; }
        int SelectedTileBackgroud { get; set; }
        bool FirstLaunch { get; set; }

        StandType CurrentStand { get; set; }

        InnerGeopoint LastKnowUserPosition { get; set; }

        ObjType MapTypeFilter { get; set; }

        /// <summary>
        /// Время, когда можно показывать запрос на оценку приложения.
        /// Как правило, устанавливается через сутки после последнего показа запроса.
        /// </summary>
        System.DateTime ShowRatingTime { get; set; }

        /// <summary>
        /// Дата запуска приложения, которую видит пользователь,
        /// на момент после КОТОРОЙ ему будет предложено оставить
        /// отзыв в Google Play
        /// </summary>
        System.DateTime? BetaFirstLaunchTime { get; set; }

        string FraudApplicationKey { get; set; }

        System.Threading.Tasks.Task<AppConfigSettings> GetLastAppConfiguration();

        System.Threading.Tasks.Task SetLastAppConfiguration(AppConfigSettings configuration);
    }

    /// <summary>
    /// Server environment the app talks to; Production is the default value, 0.
    /// </summary>
    public enum StandType
    {
        Production,
        Stage,
        Psi,
        Ift,
        Msv,
        Demo,
        /// <summary>
        /// Other names the callers use for the values above.
        /// </summary>
        Prod = Production,
        Prom = Production
    }
}
