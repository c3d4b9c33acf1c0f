// Stand-in for Caliburn.Micro's screen lifecycle: IActivate, IDeactivate, IHaveDisplayName, ActivationEventArgs,
// DeactivationEventArgs, IViewAware/ViewAware, Screen and ScreenExtensions (ConductWith, TryActivate, TryDeactivate).
using System;
using System.Collections.Generic;

namespace Caliburn.Micro
{
    public class ActivationEventArgs : EventArgs
    {
        /// <summary>
        /// True when this activation also initialized the screen.
        /// </summary>
        public bool WasInitialized { get; set; }
    }

    public class DeactivationEventArgs : EventArgs
    {
        /// <summary>
        /// True when the screen was closed, not only deactivated.
        /// </summary>
        public bool WasClosed { get; set; }
    }

    public interface IActivate
    {
        bool IsActive { get; }

        void Activate();

        event EventHandler<ActivationEventArgs> Activated;
    }

    public interface IDeactivate
    {
        event EventHandler<DeactivationEventArgs> AttemptingDeactivation;

        void Deactivate(bool close);

        event EventHandler<DeactivationEventArgs> Deactivated;
    }

    public interface IHaveDisplayName
    {
        string DisplayName { get; set; }
    }

    public class ViewAttachedEventArgs : EventArgs
    {
        public object View { get; set; }

        public object Context { get; set; }
    }

    public interface IViewAware
    {
        void AttachView(object view, object context = null);

        object GetView(object context = null);

        event EventHandler<ViewAttachedEventArgs> ViewAttached;
    }

    /// <summary>
    /// Keeps the views attached to a view model, one per context. A view counts as loaded once the view model
    /// is active (there is no layout pass here): OnViewLoaded and then OnViewReady run right after attaching,
    /// or after the first activation when the view model is not active yet.
    /// </summary>
    public class ViewAware : PropertyChangedBase, IViewAware
    {
        public static readonly object DefaultContext = new object();

        protected readonly Dictionary<object, object> Views = new Dictionary<object, object>();

        public event EventHandler<ViewAttachedEventArgs> ViewAttached;

        void IViewAware.AttachView(object view, object context)
        {
            Views[context ?? DefaultContext] = view;

            OnViewAttached(view, context);
            ViewAttached?.Invoke(this, new ViewAttachedEventArgs { View = view, Context = context });

            var activatable = this as IActivate;
            if (activatable == null || activatable.IsActive)
            {
                OnViewLoaded(view);
                OnViewReady(view);
                return;
            }

            EventHandler<ActivationEventArgs> handler = null;
            handler = (s, e) =>
            {
                activatable.Activated -= handler;
                OnViewLoaded(view);
                OnViewReady(view);
            };
            activatable.Activated += handler;
        }

        protected virtual void OnViewAttached(object view, object context)
        {
        }

        protected virtual void OnViewLoaded(object view)
        {
        }

        protected virtual void OnViewReady(object view)
        {
        }

        public virtual object GetView(object context = null)
        {
            object view;
            Views.TryGetValue(context ?? DefaultContext, out view);
            return view;
        }
    }

    /// <summary>
    /// A view model with a lifecycle: OnInitialize runs once, on the first activation; OnActivate on every
    /// activation; OnDeactivate on every deactivation of an active screen (and on closing an initialized one).
    /// </summary>
    public class Screen : ViewAware, IActivate, IDeactivate, IHaveDisplayName
    {
        private bool _isActive;
        private bool _isInitialized;
        private string _displayName;

        public Screen()
        {
            _displayName = GetType().FullName;
        }

        public virtual string DisplayName
        {
            get { return _displayName; }
            set
            {
                _displayName = value;
                NotifyOfPropertyChange("DisplayName");
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            private set
            {
                _isActive = value;
                NotifyOfPropertyChange("IsActive");
            }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
            private set
            {
                _isInitialized = value;
                NotifyOfPropertyChange("IsInitialized");
            }
        }

        public event EventHandler<ActivationEventArgs> Activated;

        /// <summary>
        /// Raised after any screen is activated (lets SharingService find the foreground screen).
        /// </summary>
        internal static event Action<Screen> ScreenActivated;

        public event EventHandler<DeactivationEventArgs> AttemptingDeactivation;

        public event EventHandler<DeactivationEventArgs> Deactivated;

        void IActivate.Activate()
        {
            if (IsActive)
            {
                return;
            }

            var initialized = false;
            if (!IsInitialized)
            {
                IsInitialized = initialized = true;
                OnInitialize();
            }

            IsActive = true;
            OnActivate();

            Activated?.Invoke(this, new ActivationEventArgs { WasInitialized = initialized });
            ScreenActivated?.Invoke(this);
        }

        protected virtual void OnInitialize()
        {
        }

        protected virtual void OnActivate()
        {
        }

        void IDeactivate.Deactivate(bool close)
        {
            if (!IsActive && !(IsInitialized && close))
            {
                return;
            }

            AttemptingDeactivation?.Invoke(this, new DeactivationEventArgs { WasClosed = close });

            IsActive = false;
            OnDeactivate(close);

            Deactivated?.Invoke(this, new DeactivationEventArgs { WasClosed = close });

            if (close)
            {
                Views.Clear();
            }
        }

        protected virtual void OnDeactivate(bool close)
        {
        }
    }

    public static class ScreenExtensions
    {
        /// <summary>
        /// Activates the item if it can be activated.
        /// </summary>
        public static void TryActivate(object potentialActivatable)
        {
            var activator = potentialActivatable as IActivate;
            if (activator != null)
            {
                activator.Activate();
            }
        }

        /// <summary>
        /// Deactivates (or closes) the item if it can be deactivated.
        /// </summary>
        public static void TryDeactivate(object potentialDeactivatable, bool close)
        {
            var deactivator = potentialDeactivatable as IDeactivate;
            if (deactivator != null)
            {
                deactivator.Deactivate(close);
            }
        }

        /// <summary>
        /// Activates the child whenever the parent is activated. The child is held weakly.
        /// </summary>
        public static void ActivateWith(this IActivate child, IActivate parent)
        {
            var childReference = new WeakReference(child);
            EventHandler<ActivationEventArgs> handler = null;
            handler = (s, e) =>
            {
                var activatable = (IActivate)childReference.Target;
                if (activatable == null)
                {
                    ((IActivate)s).Activated -= handler;
                }
                else
                {
                    activatable.Activate();
                }
            };
            parent.Activated += handler;
        }

        /// <summary>
        /// Deactivates (or closes) the child whenever the parent is deactivated (or closed). The child is held weakly.
        /// </summary>
        public static void DeactivateWith(this IDeactivate child, IDeactivate parent)
        {
            var childReference = new WeakReference(child);
            EventHandler<DeactivationEventArgs> handler = null;
            handler = (s, e) =>
            {
                var deactivatable = (IDeactivate)childReference.Target;
                if (deactivatable == null)
                {
                    ((IDeactivate)s).Deactivated -= handler;
                }
                else
                {
                    deactivatable.Deactivate(e.WasClosed);
                }
            };
            parent.Deactivated += handler;
        }

        /// <summary>
        /// Activates and deactivates the child together with the parent.
        /// </summary>
        public static void ConductWith<TChild, TParent>(this TChild child, TParent parent)
            where TChild : IActivate, IDeactivate
            where TParent : IActivate, IDeactivate
        {
            child.ActivateWith(parent);
            child.DeactivateWith(parent);
        }
    }
}
