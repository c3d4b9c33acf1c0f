/*
 * Keeps one shared Ufs stand, choosing DemoUfsStand in demo mode and ProdUfsStand otherwise, and
 * rebuilds it whenever the required type differs from the cached one. GetCurrentStand holds an
 * upgradeable read lock while comparing types, and upgrades to the write lock only to cancel the
 * old stand's request and swap in a new instance. Clean, for states from Prepare upward, cancels
 * and drops the cached stand under the write lock, so the next GetCurrentStand creates a new one.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using Jaltario.Common.Configuration;
using Jaltario.Common.Interfaces;
using Jaltario.Core.Interfaces;
using Jaltario.Requests.Ufs;

namespace Jaltario.Stands.Ufs
{
    public class UfsStandsFactory : IUfsStandsFactory, ICleanable
    {
        private readonly IAppSettings _appSettings;
        private readonly IDemoService _demoService;
        private readonly ReaderWriterLockSlim _standLock;
        /// <summary>
        /// Null until first use and after Clean; it is replaced only while the write lock is held.
        /// </summary>
        private IUfsStand _currentUfsStand;

        public UfsStandsFactory(IAppSettings appSettings, IDemoService demoService, IEventAggregator eventAggregator)
        {
            eventAggregator.Subscribe(this);
            _demoService = demoService;
            _appSettings = appSettings;
            _standLock = new ReaderWriterLockSlim();
        }

        ~UfsStandsFactory()
        {
            _standLock.Dispose();
        }

        private Type GetCurrentStandType()
        {
            //На Маркете (и на всех, кроме владельцев интернет-банка возможен только доступ в Прод)
            var currentBank = StandType.Prod;
            if (_demoService.IsDemo)
            {
                return typeof(DemoUfsStand);
            }
            switch (currentBank)
            {
                case StandType.Prod:
                    return typeof(ProdUfsStand);
                case StandType.Stage:
                    return typeof(StageUfsStand);
                case StandType.Psi:
                    return typeof(PsiUfsStand);
                case StandType.Ift:
                    return typeof(IftUfsStand);
                case StandType.Msv:
                    return typeof(MsvUfsStand);
                default:
                    throw new NotImplementedException($"Unknown currentStand: {currentBank}");
            }
        }
        public IUfsStand GetCurrentStand()
        {
            // Upgradeable mode is required to take the write lock later in the same call; only one
            // thread can hold it, so concurrent callers wait here.
            _standLock.EnterUpgradeableReadLock();
            try
            {
                var standType = GetCurrentStandType();
                // For example, if DemoUfsStand is cached and IsDemo is now false, the types
                // differ, so the stand is replaced with a fresh ProdUfsStand built through its
                // parameterless constructor.
                if (_currentUfsStand == null || standType != _currentUfsStand.GetType())
                {
                    _standLock.EnterWriteLock();
                    try
                    {
                        _currentUfsStand?.Request?.Cancel();
                        _currentUfsStand =
                            (IUfsStand) Activator.CreateInstance(standType);
                    }
                    finally
                    {
                        _standLock.ExitWriteLock();
                    }
                }
                return _currentUfsStand;
            }
            finally
            {
                _standLock.ExitUpgradeableReadLock();
            }
        }

        public void Clean(CleaningState state)
        {
            // The threshold follows the enum's numeric order, so Prepare and every later state
            // clear the stand; the null-conditionals cover an empty cache.
            if (state >= CleaningState.Prepare)
            {
                _standLock.EnterWriteLock();
                try
                {
                    _currentUfsStand?.Request?.Cancel();
                    _currentUfsStand = null;
                }
                finally
                {
                    _standLock.ExitWriteLock();
                }
            } 
        }
    }
}
