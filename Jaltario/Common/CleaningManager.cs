/*
 * Keeps a list of service types whose implementations are cleanable and, on Clean, resolves each
 * from the IoC container and calls Clean on it on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Jaltario.Core;
using Jaltario.Core.Interfaces;
using Jaltario.Utils;

namespace Jaltario.Common
{
    public class CleaningManager : ICleaningManager
    {
        /// <summary>
        /// Holds types, not instances; a type added twice is cleaned twice.
        /// </summary>
        private readonly List<Type> _cleanableObjects = new List<Type>();

        public void AddObject<TService>(TService instanse)
        {
            // The runtime instance is tested, but the static type TService is what gets stored and
            // later resolved.
            if (instanse is ICleanable)
                _cleanableObjects.Add(typeof(TService));
        }

        public void AddObject<TService, TImplementation>()
        {
            if (typeof(ICleanable).IsAssignableFrom(typeof(TImplementation)))
                _cleanableObjects.Add(typeof(TService));
        }

        /// <summary>
        /// Cleans the registered objects at the given level, as Clean does.
        /// </summary>
        public void CleanEribCache(CleaningState state = CleaningState.LogOut, bool isLogined = false)
        {
            Clean(state);
        }

        public void Clean(CleaningState state)
        {
            // Lazy: resolution happens when Apply enumerates, so in the dispatched case it runs on
            // the UI thread; unresolved or non-cleanable results are dropped.
            var instances = _cleanableObjects.Select(o => IoC.GetInstance(o, null) as ICleanable).Where(o => o != null);

            if (PlatformDispatcher.Current.HasThreadAccess)
            {
                instances.Apply(x => x.Clean(state));
                return;
            }

            Execute.BeginOnUIThread(() => instances.Apply(x => x.Clean(state)));
        }
    }
}
