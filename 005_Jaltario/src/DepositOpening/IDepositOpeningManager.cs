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

        private System.Version _startVersion;

        /// <summary>
        /// Parsed once and cached. Throws if EnabledSinceVersion is null, empty or not a valid
        /// version string.
        /// </summary>
        public System.Version StartVersion => _startVersion ?? (_startVersion = System.Version.Parse(EnabledSinceVersion[0]));

        /// <summary>
        /// Parsed once; with no DisableInVersions the list is empty, so no version is excluded.
        /// </summary>
        public List<System.Version> DisableVersions
        {
            get
            {
                if (_disableVersions == null)
                {
                    _disableVersions = new List<System.Version>();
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
        /// Only one caller at a time loads the list; the others wait for it and then read the
        /// result it cached.
        /// </summary>
        private readonly SemaphoreSlim _depositListMutex = new SemaphoreSlim(1, 1);
        private readonly SemaphoreSlim _depositInfoFullMutex = new SemaphoreSlim(1, 1);

        private DepositConfigurations[] _depositsConfigurationsCached;

        /// <summary>
        /// Cast throws if the user setting is null.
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
        /// Возвращает список вкладов
        /// </summary>
        public async Task<IEnumerable<Deposit>> GetDepositsList()
        {
            // The 10 ms try tells whether a load is already running. If one is, this call waits
            // for it to finish, releases at once and reads the cache without loading again.
            if (!await _depositListMutex.WaitAsync(10))
            {
                await _depositListMutex.WaitAsync();
                _depositListMutex.Release();
            }
            else
            {
                try
                {
                    if (_depositsConfigurationsCached == null)
                        await LoadConfig();

                    // The config is loaded before products because SortDepositList goes through
                    // the cached configurations.
                    var response = await _eribRequestManager.Send<DepositsProductsListResponse>(new DepositAccountsProductsListRequest());

                    if (response.IsFailed)
                    {
                        _statusMessageService.ShowStateErrorMessage(response);
                        // After a failed request the cache keeps the previous list, and it is null
                        // if nothing was ever loaded.
                        return new List<Deposit>();
                    }

                    // Duplicates are removed by their ToString text, keeping the first of each.
                    var deposits = response.DepositsList.GroupBy(item => item.ToString()).Select(x => x.First()).ToArray();

                    SortDepositList(deposits);
                }
                finally
                {
                    _depositListMutex.Release();
                }
            }

            // Throws if no load has ever succeeded, because the cache is still null then.
            Deposit[] depositList = _depositListCached.ToArray();

            // Promo and regular deposits are mutually exclusive: when promo opening is allowed
            // only titles containing "промо" are returned, otherwise only the rest.
            if (CanOpenPromoDeposit) // Разрешено ли открывать скрытый вклад
            {
                return depositList.Where(item => item.Title.Contains("промо"));
            }

            return depositList.Where(item => !(item.Title.Contains("промо")));
        }

        /// <summary>
        /// Подгружает список событий вклада
        /// </summary>
        public async Task<List<ConditionItem>> GetConditionsList(Deposit deposit)
        {
            // One semaphore per deposit key, so condition loads for different deposits do not
            // block each other. The dictionary itself is not guarded.
            if (!_conditionsListMutexes.ContainsKey(deposit.ToString()))
                _conditionsListMutexes.Add(deposit.ToString(), new SemaphoreSlim(1, 1));

            if (!await _conditionsListMutexes[deposit.ToString()].WaitAsync(10))
            {
                await _conditionsListMutexes[deposit.ToString()].WaitAsync();
                _conditionsListMutexes[deposit.ToString()].Release();
                return deposit.ConditionsList;
            }

            // A deposit whose conditions are already loaded is returned at once; the semaphore is
            // released here because the try/finally below is never reached.
            if (deposit.ConditionsListLoaded)
            {
                _conditionsListMutexes[deposit.ToString()].Release();
                return deposit.ConditionsList;
            }

            try
            {
                var response = await _eribRequestManager.Send<DepositsProductsInfoResponse>(new DepositInfoRequest(deposit.DepositType, deposit.DepositGroup, deposit.Currency));
                if (response.IsFailed)
                {
                    _statusMessageService.ShowStateErrorMessage(response);
                }
                else
                {
                    deposit.ConditionsList = response.ConditionsList?.ToList() ?? new List<ConditionItem>();

                    if (response.ConditionsList != null)
                    {
                        foreach (var condition in response.ConditionsList)
                        {
                            // Any condition with no period marks the deposit as unlimited.
                            if (string.IsNullOrEmpty(condition.Period))
                                deposit.Unlimited = true;
                        }
                    }
                }
                // Set even after a failed request, so a failed load is not retried and the
                // previous ConditionsList is returned.
                deposit.ConditionsListLoaded = true;
            }
            finally
            {
                _conditionsListMutexes[deposit.ToString()].Release();
            }

            return deposit.ConditionsList;
        }

        /// <summary>
        /// Возвращает полную информацию о выбранном вкладе
        /// </summary>
        public async Task<DepositsProductsInfoResponse> GetDepositInfoFull(Deposit deposit)
        {
            // Cached per deposit key, including failed responses, so a failure is not requested
            // again until Clean.
            if (_depositFullInfoCached.ContainsKey(deposit.ToString()))
                return _depositFullInfoCached[deposit.ToString()];

            if (!await _depositInfoFullMutex.WaitAsync(10))
            {
                await _depositInfoFullMutex.WaitAsync();
                _depositInfoFullMutex.Release();

                // A call that waited on another load re-reads the cache to reuse that result. If
                // the load failed to add one, this call goes on and makes its own request.
                if (_depositFullInfoCached.ContainsKey(deposit.ToString()))
                    return _depositFullInfoCached[deposit.ToString()];
            }

            try
            {
                // A deposit with no currency is requested without the currency argument.
                var response = await _eribRequestManager.Send<DepositsProductsInfoResponse>(deposit.Currency == null ?
                    new DepositInfoRequest(deposit.DepositType, deposit.DepositGroup) :
                    new DepositInfoRequest(deposit.DepositType, deposit.DepositGroup, deposit.Currency));

                if (response.IsFailed)
                    _statusMessageService.ShowStateErrorMessage(response);

                _depositFullInfoCached.Add(deposit.ToString(), response);
            }
            finally
            {
                _depositInfoFullMutex.Release();
            }

            return _depositFullInfoCached[deposit.ToString()];
        }

        /// <summary>
        /// Возвращает информацию о выбранном вкладе по его названию
        /// </summary>
        public async Task<Deposit> GetDepositTypeByTitle(string title)
        {
            var depositList = await GetDepositsList();
            // Matches when the given title contains the deposit title, so a longer title such as
            // one with a suffix still finds the deposit.
            var deposit = depositList.FirstOrDefault(depositItem => title.Contains(depositItem.Title));

            return deposit;
        }

        /// <summary>
        /// Подгружает конфиги доступных вкладов
        /// </summary>
        private async Task<bool> LoadConfig()
        {
            // The delay applies only when UseDepositLoader is set in config.
            if (_appConfigurations.UseDepositLoader)
            {
                // искуственная задержка в 2 секунды
                await Task.Delay(2000);
            }

            var depositsConfigurationResponse = await _eribRequestManager.Send<DepositsConfigurationsResponse>(new DepositsProductsInfoRequest());
            // A null Deposits array here makes SortDepositList throw.
            _depositsConfigurationsCached = depositsConfigurationResponse.Deposits;
            return true;
        }

        /// <summary>
        /// Сортирует вклады: добавляет в начало нужные (согласно конфигу), в конец — "заблокированные"
        /// </summary>
        private void SortDepositList(Deposit[] deposits)
        {
            List<Deposit> sortedDeposits = new List<Deposit>();

            foreach (var confItem in _depositsConfigurationsCached)
            {
                if (CheckVersion(confItem))
                {
                    Deposit depositItem = deposits.FirstOrDefault(x => x.DepositType == confItem.DepositType && x.DepositGroup == confItem.DepositGroup);
                    if (depositItem != null)
                    {
                        depositItem.InEnabled = confItem.IncomingTransactions == 1;
                        // Debit counts as enabled only when the value is above 1, unlike incoming
                        // transactions, which need exactly 1.
                        depositItem.OutEnabled = confItem.DebitTransactions > 1;
                        depositItem.WithMinBalance = confItem.WithMinimumBalance == 1;
                        depositItem.WithStartSum = true;
                        // Throws if ConditionsList is null at this point.
                        depositItem.Unlimited = depositItem.ConditionsList.All(x => x.Period == null);
                        sortedDeposits.Add(depositItem);
                    }
                }
            }

            _depositListCached = sortedDeposits;
        }

        /// <summary>
        /// Возвращает включен ли текущий вклад в текущую версию
        /// </summary>
        private bool CheckVersion(DepositConfigurations config)
        {
            // Strict comparison, so the app version equal to the start version is not yet enabled;
            // versions in the disable list are excluded only on an exact match.
            var isEnabled = _appInfo.AppVersion > config.StartVersion;
            var isDisabled = config.DisableVersions.Any(disableVersion => _appInfo.AppVersion == disableVersion);

            return isEnabled && !isDisabled;
        }

        /// <summary>
        /// Runs at Closed cleaning or above. The deposit configuration is kept, so it is not
        /// fetched again.
        /// </summary>
        public void Clean(Core.Interfaces.CleaningState state)
        {
            if (Core.Interfaces.CleaningState.Closed > state)
                return;

            _depositListCached?.Clear();
            _depositListCached = null;
            _depositFullInfoCached?.Clear();
        }
    }
}
