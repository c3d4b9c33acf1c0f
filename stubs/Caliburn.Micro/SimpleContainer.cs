// Stand-in for Caliburn.Micro's SimpleContainer, its ContainerExtensions and the WinRT WinRTContainer.
// Entries are (service, key) pairs; a lookup without a key takes the unkeyed entry of the service, else its
// first keyed one. Singletons are built once, on first resolution; per-request entries build a new instance
// each time, through the public constructor with the most parameters, each parameter resolved from the
// container (null when it has no entry).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Caliburn.Micro
{
    public class SimpleContainer
    {
        private readonly List<ContainerEntry> _entries;

        public SimpleContainer()
        {
            _entries = new List<ContainerEntry>();
        }

        private SimpleContainer(IEnumerable<ContainerEntry> entries)
        {
            _entries = new List<ContainerEntry>(entries);
        }

        public void RegisterInstance(Type service, string key, object implementation)
        {
            RegisterHandler(service, key, container => implementation);
        }

        public void RegisterPerRequest(Type service, string key, Type implementation)
        {
            RegisterHandler(service, key, container => container.BuildInstance(implementation));
        }

        public void RegisterSingleton(Type service, string key, Type implementation)
        {
            object singleton = null;
            RegisterHandler(service, key, container => singleton ?? (singleton = container.BuildInstance(implementation)));
        }

        public void RegisterHandler(Type service, string key, Func<SimpleContainer, object> handler)
        {
            GetOrCreateEntry(service, key).Add(handler);
        }

        public void UnregisterHandler(Type service, string key)
        {
            var entry = GetEntry(service, key);
            if (entry != null)
            {
                _entries.Remove(entry);
            }
        }

        /// <summary>
        /// Returns the registered instance, or null when nothing is registered for the service and key.
        /// </summary>
        public object GetInstance(Type service, string key = null)
        {
            var entry = GetEntry(service, key);
            if (entry == null)
            {
                // The stub returns null here for every service that has no entry. Caliburn.Micro's
                // SimpleContainer does this only after two more checks: an unregistered Func<T>
                // service gets a factory that resolves T, and an unregistered generic
                // IEnumerable<T> gets the list from GetAllInstances for T.
                return null;
            }

            if (entry.Count != 1)
            {
                throw new Exception(string.Format("Multiple entries registered for service {0}.", service));
            }

            return entry[0](this);
        }

        public bool HasHandler(Type service, string key = null)
        {
            return GetEntry(service, key) != null;
        }

        public IEnumerable<object> GetAllInstances(Type service, string key = null)
        {
            var entry = GetEntry(service, key);
            return entry != null ? entry.Select(x => x(this)).ToList() : new List<object>();
        }

        /// <summary>
        /// Sets every public read/write property of an interface type from the container.
        /// </summary>
        public void BuildUp(object instance)
        {
            var injectables = instance.GetType().GetProperties()
                .Where(property => property.CanRead && property.CanWrite && property.PropertyType.IsInterface);

            foreach (var propertyInfo in injectables)
            {
                var injection = GetAllInstances(propertyInfo.PropertyType).ToArray();
                if (injection.Length > 0)
                {
                    propertyInfo.SetValue(instance, injection[0], null);
                }
            }
        }

        /// <summary>
        /// A container that starts with this one's registrations; what is registered in it later stays in it.
        /// </summary>
        public SimpleContainer CreateChildContainer()
        {
            return new SimpleContainer(_entries);
        }

        protected object BuildInstance(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();

            if (constructor == null)
            {
                return Activator.CreateInstance(type);
            }

            var args = constructor.GetParameters().Select(info => GetInstance(info.ParameterType, null)).ToArray();
            try
            {
                // The instance goes back to the caller without anything else happening.
                // Caliburn.Micro's SimpleContainer raises its Activated event with each instance
                // it builds, and this stub has no such event.
                return constructor.Invoke(args);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private ContainerEntry GetOrCreateEntry(Type service, string key)
        {
            var entry = _entries.FirstOrDefault(x => x.Service == service && x.Key == key);
            if (entry == null)
            {
                entry = new ContainerEntry { Service = service, Key = key };
                _entries.Add(entry);
            }

            return entry;
        }

        private ContainerEntry GetEntry(Type service, string key)
        {
            if (service == null)
            {
                return _entries.FirstOrDefault(x => x.Key == key);
            }

            if (key == null)
            {
                return _entries.FirstOrDefault(x => x.Service == service && x.Key == null)
                       ?? _entries.FirstOrDefault(x => x.Service == service);
            }

            return _entries.FirstOrDefault(x => x.Service == service && x.Key == key);
        }

        private class ContainerEntry : List<Func<SimpleContainer, object>>
        {
            public string Key;
            public Type Service;
        }
    }

    public static class ContainerExtensions
    {
        public static SimpleContainer Singleton<TImplementation>(this SimpleContainer container, string key = null)
        {
            container.RegisterSingleton(typeof(TImplementation), key, typeof(TImplementation));
            return container;
        }

        public static SimpleContainer Singleton<TService, TImplementation>(this SimpleContainer container, string key = null)
            where TImplementation : TService
        {
            container.RegisterSingleton(typeof(TService), key, typeof(TImplementation));
            return container;
        }

        public static SimpleContainer PerRequest<TImplementation>(this SimpleContainer container, string key = null)
        {
            container.RegisterPerRequest(typeof(TImplementation), key, typeof(TImplementation));
            return container;
        }

        public static SimpleContainer PerRequest<TService, TImplementation>(this SimpleContainer container, string key = null)
            where TImplementation : TService
        {
            container.RegisterPerRequest(typeof(TService), key, typeof(TImplementation));
            return container;
        }

        public static SimpleContainer Instance<TService>(this SimpleContainer container, TService instance)
        {
            container.RegisterInstance(typeof(TService), null, instance);
            return container;
        }

        public static bool HasHandler<TService>(this SimpleContainer container, string key = null)
        {
            return container.HasHandler(typeof(TService), key);
        }

        public static void UnregisterHandler<TService>(this SimpleContainer container, string key = null)
        {
            container.UnregisterHandler(typeof(TService), key);
        }

        public static TService GetInstance<TService>(this SimpleContainer container, string key = null)
        {
            return (TService)container.GetInstance(typeof(TService), key);
        }
    }

    /// <summary>
    /// The WinRT container: a SimpleContainer that also registers itself and the platform services.
    /// </summary>
    public class WinRTContainer : SimpleContainer
    {
        /// <summary>
        /// Registers this container (as SimpleContainer and WinRTContainer) and, unless one is registered
        /// already, a singleton IEventAggregator.
        /// </summary>
        public void RegisterWinRTServices()
        {
            RegisterInstance(typeof(SimpleContainer), null, this);
            RegisterInstance(typeof(WinRTContainer), null, this);

            if (!HasHandler(typeof(IEventAggregator), null))
            {
                RegisterSingleton(typeof(IEventAggregator), null, typeof(EventAggregator));
            }
        }

        public void RegisterSharingService()
        {
            RegisterSingleton(typeof(ISharingService), null, typeof(SharingService));
        }
    }
}
