/*
 * Raises PropertyChanged for view models: SetProperty compares old and new with the type's default
 * equality, then stores and notifies only on a change, using the caller's member name. The other
 * overload takes the name from a lambda such as () => Name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
namespace TaskTrayApp.MVVM
{
    /// <summary>
    /// Property-changed notification for view models.
    /// </summary>
    class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and notifies; returns false, without notifying, when it is unchanged.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            // The cast throws unless the lambda's body is a plain member access, as in () => Name;
            // a method call or a boxing conversion there fails.
            OnPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
