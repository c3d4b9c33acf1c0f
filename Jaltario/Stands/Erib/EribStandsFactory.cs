/*
 * Hands out one shared Erib stand, choosing DemoEribStand in demo mode and ProdEribStand
 * otherwise, and replaces it when the required type changes. GetCurrentStand checks the cached
 * instance under an upgradeable read lock and upgrades to the write lock only to cancel the old
 * stand's request and create the new one. Clean, for states from Authorization upward, cancels the
 * current request and nulls the cache so the next call rebuilds it.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Interfaces;
using Jaltario.Requests.Erib;

namespace Jaltario.Stands.Erib
{
    /// <summary>
    /// Создает поправильному типу песочниц ЕРИБ 
    /// </summary>
    public class EribStandsFactory : IEribStandsFactory, ICleanable
    {
        private readonly IAppSettings _appSettings;
        private readonly IDemoService _demoService;
        private readonly ReaderWriterLockSlim _standLock;
        /// <summary>
        /// Null until first use and after Clean; it is only written while the write lock is held.
        /// </summary>
        private IEribStand _currentEribStand;

        public EribStandsFactory(IDemoService demoService, IAppSettings appSettings, IEventAggregator eventAggregator)
        {
            eventAggregator.Subscribe(this);
            _demoService = demoService;
            _appSettings = appSettings;
            _standLock = new ReaderWriterLockSlim();
        }

        ~EribStandsFactory()
        {
            _standLock.Dispose();
        }
        

        private Type GetCurrentStandType()
        {
            if (_demoService.IsDemo)
            {
                return typeof(DemoEribStand);
            }

            //На Маркете (и на всех, кроме владельцев интернет-банка возможен только доступ в Прод)
            var currentBank = StandType.Prod;

            switch (currentBank)
            {
                case StandType.Prod:
                    return typeof(ProdEribStand);
                case StandType.Stage:
                    return typeof(StageEribStand);
                case StandType.Psi:
                    return typeof (PsiEribStand);
                case StandType.Ift:
                    return typeof (IftEribStand);
                case StandType.Msv:
                    return typeof (MsvEribStand);
                default:
                    throw new NotImplementedException($"Unknown currentStand: {currentBank}");
            }
        }
        public IEribStand GetCurrentStand()
        {
            // Upgradeable mode is what allows the later EnterWriteLock in this same call; only one
            // thread can hold it at a time, so concurrent calls run one after another.
            _standLock.EnterUpgradeableReadLock();
            try
            {
                var standType = GetCurrentStandType();
                // The match is on the exact type. For example, if ProdEribStand is cached and
                // IsDemo is now true, the stand is replaced by one built through DemoEribStand's
                // parameterless constructor.
                if (_currentEribStand == null || standType != _currentEribStand.GetType())
                {
                    _standLock.EnterWriteLock();
                    try
                    {
                        _currentEribStand?.Request?.Cancel();
                        _currentEribStand =
                            (IEribStand) Activator.CreateInstance(standType);
                    }
                    finally
                    {
                        _standLock.ExitWriteLock();
                    }
                }
                return _currentEribStand;
            }
            finally
            {
                _standLock.ExitUpgradeableReadLock();
            }
        }

        public void Clean(CleaningState state)
        {
            if (state >= CleaningState.Authorization)
            {
                // Runs before the write lock is taken, because entering GetCurrentStand's
                // upgradeable lock while holding the write lock would throw under the lock's
                // default no-recursion policy; with an empty cache a stand is first created here.
                GetCurrentStand().Request.Cancel();
                _standLock.EnterWriteLock();
                try
                {
                    _currentEribStand = null;
                }
                finally
                {
                    _standLock.ExitWriteLock();
                }
            }
        }
    }
}
