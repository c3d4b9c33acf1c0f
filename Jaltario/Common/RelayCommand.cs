/*
 * Two ICommand implementations that forward Execute to a delegate given at construction: a generic
 * one with an optional predicate, and a parameterless one that can always run.
 */
using System;
using System.Windows.Input;
using JetBrains.Annotations;

namespace Jaltario.Common
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand([NotNull] Action<T> execute, Func<T, bool> canExecute)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// The predicate always returns true, because the chained constructor has already thrown if
        /// execute is null.
        /// </summary>
        public RelayCommand([NotNull] Action<T> execute)
            : this(execute, p => execute != null)
        {
        }

        public bool CanExecute(object parameter)
        {
            // A null parameter becomes default(T), for example 0 for int. A non-null value of
            // another type throws InvalidCastException on the cast, and a null predicate means the
            // command can run.
            var value = parameter == null ? default(T) : (T) parameter;
            return _canExecute?.Invoke(value) ?? true;
        }

        public void Execute(object parameter)
        {
            // No CanExecute check happens here, and a null parameter with a value-type T throws on
            // the unboxing cast.
            _execute((T) parameter);
        }
    }

    /// <summary>
    /// Command without a parameter, always executable.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public event EventHandler CanExecuteChanged;

        public RelayCommand([NotNull] Action execute)
        {
            if (execute == null)
                throw new ArgumentNullException(nameof(execute));

            _execute = execute;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
