/*
 * Maps the XML deposit configuration list into DepositConfigurations items and uses them in
 * DepositOpeningManager to choose, order and flag the deposits the current app version may show.
 * Each configuration item parses its version strings into System.Version values on first read.
 * CheckVersion compares those values with the app version. SortDepositList walks the
 * configurations in their listed order and pairs each enabled one with a deposit of the same type
 * and group. It copies the configuration flags onto that deposit and stores the result as the
 * cached deposit list. SortDepositList reads _depositsConfigurationsCached, so that field must be
 * set before it runs, and Clean drops the cached list and the full-info entries.
 */
using Jaltario.Common.Extensions;
using Jaltario.RequestManagers.Erib;
using Jaltario.RequestManagers.Erib.Data.Requests;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using System.Xml.Serialization;
using Jaltario.Payments.Models;
using Jaltario.Core;
using Jaltario.Common.Models;
using Jaltario.Core.Extensions;

namespace Jaltario.DepositOpening
{
    /// <summary>
    /// Конфигурация списка вкладов
    /// </summary>
    [XmlRoot("depositList")]
    public class DepositsConfigurationsResponse : EmptyResponse
    {
        /// <summary>
        /// Each &lt;deposit&gt; element directly under the &lt;depositList&gt; root becomes one
        /// item, with no wrapping element around them.
        /// </summary>
        [XmlElement("deposit", typeof(DepositConfigurations))]
        public DepositConfigurations[] Deposits;
    }

    /// <summary>
    /// Описывает конфигурацию вклада
    /// </summary>
    public partial class DepositConfigurations
    {
        // Название вклада
        [XmlElement("title")]
        public string Title;

        // Тип вклада
        [XmlElement("depositType")]
        public int DepositType;

        // Тип подвида вклада
        [XmlElement("depositGroup")]
        public int DepositGroup;

        // Версия с которой вклад появился
        [XmlArray("enabledSinceVersion"), XmlArrayItem("version", typeof(string))]
        public string[] EnabledSinceVersion;

        // Версия в которой вклад убрали
        [XmlArray("disableInVersions"), XmlArrayItem("version", typeof(string))]
        public string[] DisableInVersions;

        // Возможно ли пополнение (1 - да, 0 - нет)
        [XmlElement("incomingTransactions")]
        public int IncomingTransactions;

        // Возможно ли списание
        [XmlElement("debitTransactions")]
        public int DebitTransactions;

        // Дата начала действия
        [XmlElement("depositBegin")]
        public string DepositBegin;

        // Дата конца действия
        [XmlElement("depositEnd")]
        public string DepositEnd;

        // Есть ли требования к сохранению минимального баланса
        [XmlElement("withMinimumBalance")]
        public int? WithMinimumBalance;

        /// <summary>
        /// Parsed caches for the two version properties below; they are filled on first read and
        /// never reset, so later changes to the string arrays are not seen.
        /// </summary>
        private System.Version _startVersion;
        private List<System.Version> _disableVersions;

        /// <summary>
        /// Only the first entry of EnabledSinceVersion counts; reading this throws if that array is
        /// null or empty or its first entry is not a valid version string. Parsing matters for
        /// ordering: as versions "2.10" is greater than "2.9", while as strings it sorts lower.
        /// </summary>
        public System.Version StartVersion => _startVersion ?? (_startVersion = System.Version.Parse(EnabledSinceVersion[0]));

        public List<System.Version> DisableVersions
        {
            get
            {
                if (_disableVersions == null)
                {
                    _disableVersions = new List<System.Version>();
                    // A missing disableInVersions element gives an empty list, which is cached
                    // like any other result, so no version is excluded.
                    if (DisableInVersions != null)
                        foreach (string item in DisableInVersions)
                        {
                            _disableVersions.Add(System.Version.Parse(item));
                        }
                }

                return _disableVersions;
            }
        }
    }

    public partial class DepositOpeningManager : IDepositOpeningManager, System.IDisposable, Core.Interfaces.ICleanable
    {
        private readonly IEribRequestManager _eribRequestManager;
        private readonly IStatusMessageService _statusMessageService;
        private readonly IUserConfigurations _userConfigurations;
        private readonly IAppConfigurations _appConfigurations;
        private readonly IAppInfo _appInfo;
        /// <summary>
        /// Single-slot semaphores let at most one holder in at a time; Dispose releases both.
        /// </summary>
        private readonly SemaphoreSlim _depositListMutex = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _depositInfoFullMutex = new SemaphoreSlim(1, 1);

        /// <summary>
        /// SortDepositList walks this array, so it must be non-null before that call or the foreach
        /// throws.
        /// </summary>
        private DepositConfigurations[] _depositsConfigurationsCached;
        private List<Deposit> _depositListCached;
        private Dictionary<string, SemaphoreSlim> _conditionsListMutexes;
        private readonly Dictionary<string, DepositsProductsInfoResponse> _depositFullInfoCached;

        /// <summary>
        /// Promo deposit opening needs both the user-level flag and the app-level flag to be true.
        /// </summary>
        private bool CanOpenPromoDeposit => (bool)_userConfigurations.CreatePromoAccountOpeningClaimMobileService && _appConfigurations.PromoDepositOpening;

        public DepositOpeningManager(IEribRequestManager eribRequestManager, IAppInfo appInfo, IStatusMessageService statusMessageService, IUserConfigurations userConfigurations, IAppConfigurations appConfigurations)
        {
            _conditionsListMutexes = new Dictionary<string, SemaphoreSlim>();
            _depositFullInfoCached = new Dictionary<string, DepositsProductsInfoResponse>();

            _eribRequestManager = eribRequestManager;
            _appInfo = appInfo;
            _statusMessageService = statusMessageService;
            _userConfigurations = userConfigurations;
            _appConfigurations = appConfigurations;
        }

        /// <summary>
        /// Возвращает информацию о выбранном вкладе по его названию
        /// </summary>
        public async Task<Deposit> GetDepositTypeByTitle(string title)
        {
            var depositList = await GetDepositsList();
            // A deposit matches when the given title contains its title, not only when the two are
            // equal, and the first match in list order wins. For example, with "Deposit" listed
            // before "Deposit Plus", the title "Deposit Plus" returns the "Deposit" item. Returns
            // null when nothing matches, and a null title throws inside the lambda.
            var deposit = depositList.FirstOrDefault(depositItem => title.Contains(depositItem.Title));

            return deposit;
        }

        /// <summary>
        /// Сортирует вклады: добавляет в начало нужные (согласно конфигу), в конец — "заблокированные"
        /// </summary>
        private void SortDepositList(Deposit[] deposits)
        {
            List<Deposit> sortedDeposits = new List<Deposit>();

            // Output order follows the configuration order, not the order of the deposits
            // argument; deposits with no enabled matching configuration are left out of the
            // result.
            foreach (var confItem in _depositsConfigurationsCached)
            {
                if (CheckVersion(confItem))
                {
                    // Type and group must both match. If several deposits match, only the first is
                    // used, and a configuration with no matching deposit is skipped.
                    Deposit depositItem = deposits.FirstOrDefault(x => x.DepositType == confItem.DepositType && x.DepositGroup == confItem.DepositGroup);
                    if (depositItem != null)
                    {
                        depositItem.InEnabled = confItem.IncomingTransactions == 1;
                        // Each flag is enabled by exactly 1, as the configuration writes it.
                        depositItem.OutEnabled = confItem.DebitTransactions == 1;
                        // WithMinimumBalance is nullable; a missing element compares unequal to 1
                        // and gives false.
                        depositItem.WithMinBalance = confItem.WithMinimumBalance == 1;
                        depositItem.WithStartSum = true;
                        // A deposit is unlimited when none of its conditions has a Period; an
                        // empty ConditionsList also gives true, because All is true on no
                        // elements.
                        depositItem.Unlimited = depositItem.ConditionsList.All(x => x.Period == null);
                        sortedDeposits.Add(depositItem);
                    }
                }
            }

            // The cached list is replaced as a whole on each call rather than merged with the
            // previous one.
            _depositListCached = sortedDeposits;
        }

        /// <summary>
        /// Возвращает включен ли текущий вклад в текущую версию
        /// </summary>
        private bool CheckVersion(DepositConfigurations config)
        {
            // Enabled from the start version on; versions in the disable list are excluded only on
            // an exact match.
            var isEnabled = _appInfo.AppVersion >= config.StartVersion;
            var isDisabled = config.DisableVersions.Any(disableVersion => _appInfo.AppVersion == disableVersion);

            return isEnabled && !isDisabled;
        }

        public void Dispose()
        {
            _depositListMutex.Dispose();
            _depositInfoFullMutex.Dispose();
        }

        public void Clean(Core.Interfaces.CleaningState state)
        {
            // Enum values compare by their numeric value, so only Closed or a higher state clears
            // anything and lower states return at once.
            if (Core.Interfaces.CleaningState.Closed > state)
                return;

            // Clearing before dropping the reference also empties the list for any caller still
            // holding it. _depositFullInfoCached is readonly, so it is emptied in place, and
            // _depositsConfigurationsCached is kept.
            _depositListCached?.Clear();
            _depositListCached = null;
            _depositFullInfoCached?.Clear();
        }
    }
}
