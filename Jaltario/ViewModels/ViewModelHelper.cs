/*
 * Extension version of the same field-setting helper for any INotifyPropertyChangedEx: it checks
 * its arguments, compares with the default equality comparer, and notifies only on change,
 * returning whether it wrote.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Caliburn.Micro;

namespace Jaltario.ViewModels
{
    public static class ViewModelHelper
    {
        public static bool Set<TProperty>(this INotifyPropertyChangedEx This, ref TProperty backingField, TProperty newValue, [CallerMemberName]string propertyName = null)
        {
            if (This == null)
                throw new ArgumentNullException("This");

            if (String.IsNullOrEmpty(propertyName))
                throw new ArgumentNullException("propertyName");

            // Setting 5 over 5 returns false and notifies nothing.
            if (EqualityComparer<TProperty>.Default.Equals(backingField, newValue))
                return false;

            backingField = newValue;
            This.NotifyOfPropertyChange(propertyName);

            return true;
        }

    }
}
