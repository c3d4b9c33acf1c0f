// Stand-in for Caliburn.Micro's event aggregator: IHandle, IHandle<T>, IEventAggregator, EventAggregator and the
// Publish... extensions. Subscribers are held weakly; a message reaches every IHandle<T> whose T it is assignable to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Caliburn.Micro
{
    /// <summary>
    /// Subscribe matches instances by reference and ignores one already present. Each subscriber's
    /// Handle method is looked up once per IHandle&lt;T&gt; and then called by reflection, with the
    /// inner exception rethrown. Publish copies the handler list under the lock, so a subscriber
    /// added during delivery misses that message. Handlers whose targets are gone are removed after
    /// the marshal callback has run delivery. PublishOnUIThreadAsync returns null if the marshal
    /// never calls its callback.
    /// </summary>
    public interface IHandle
    {
    }

    public interface IHandle<TMessage> : IHandle
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        bool HandlerExistsFor(Type messageType);

        void Subscribe(object subscriber);

        void Unsubscribe(object subscriber);

        void Publish(object message, Action<System.Action> marshal);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<Handler> _handlers = new List<Handler>();

        public virtual bool HandlerExistsFor(Type messageType)
        {
            lock (_handlers)
            {
                return _handlers.Any(handler => handler.Handles(messageType) && !handler.IsDead);
            }
        }

        /// <summary>
        /// Subscribing the same instance twice has no effect.
        /// </summary>
        public virtual void Subscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            lock (_handlers)
            {
                if (_handlers.Any(x => x.Matches(subscriber)))
                {
                    return;
                }

                _handlers.Add(new Handler(subscriber));
            }
        }

        public virtual void Unsubscribe(object subscriber)
        {
            if (subscriber == null)
            {
                throw new ArgumentNullException("subscriber");
            }

            lock (_handlers)
            {
                _handlers.RemoveAll(x => x.Matches(subscriber));
            }
        }

        /// <summary>
        /// Hands the message to the subscribers that were present when Publish was called, on the thread the
        /// marshal runs the delivery on. Subscribers that were collected are dropped.
        /// </summary>
        public virtual void Publish(object message, Action<System.Action> marshal)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message");
            }

            if (marshal == null)
            {
                throw new ArgumentNullException("marshal");
            }

            Handler[] toNotify;
            lock (_handlers)
            {
                toNotify = _handlers.ToArray();
            }

            marshal(() =>
            {
                var messageType = message.GetType();
                var dead = toNotify.Where(handler => !handler.Handle(messageType, message)).ToList();
                if (dead.Count > 0)
                {
                    lock (_handlers)
                    {
                        _handlers.RemoveAll(dead.Contains);
                    }
                }
            });
        }

        private class Handler
        {
            private readonly WeakReference _reference;
            private readonly Dictionary<Type, MethodInfo> _supportedHandlers = new Dictionary<Type, MethodInfo>();

            public Handler(object handler)
            {
                _reference = new WeakReference(handler);

                var interfaces = handler.GetType().GetInterfaces()
                    .Where(x => x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IHandle<>));

                foreach (var handleInterface in interfaces)
                {
                    var type = handleInterface.GetGenericArguments()[0];
                    var method = handleInterface.GetMethod("Handle", new[] { type });
                    if (method != null)
                    {
                        _supportedHandlers[type] = method;
                    }
                }
            }

            public bool IsDead
            {
                get { return _reference.Target == null; }
            }

            public bool Matches(object instance)
            {
                return ReferenceEquals(_reference.Target, instance);
            }

            public bool Handle(Type messageType, object message)
            {
                var target = _reference.Target;
                if (target == null)
                {
                    return false;
                }

                foreach (var pair in _supportedHandlers)
                {
                    if (pair.Key.IsAssignableFrom(messageType))
                    {
                        try
                        {
                            pair.Value.Invoke(target, new[] { message });
                        }
                        catch (TargetInvocationException ex) when (ex.InnerException != null)
                        {
                            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                        }
                    }
                }

                return true;
            }

            public bool Handles(Type messageType)
            {
                return _supportedHandlers.Any(pair => pair.Key.IsAssignableFrom(messageType));
            }
        }
    }

    public static class EventAggregatorExtensions
    {
        public static void PublishOnCurrentThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, action => action());
        }

        public static void PublishOnBackgroundThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, action => Task.Run(action));
        }

        public static void PublishOnUIThread(this IEventAggregator eventAggregator, object message)
        {
            eventAggregator.Publish(message, Execute.OnUIThread);
        }

        public static Task PublishOnUIThreadAsync(this IEventAggregator eventAggregator, object message)
        {
            Task task = null;
            eventAggregator.Publish(message, action => task = Execute.OnUIThreadAsync(action));
            return task;
        }
    }
}
