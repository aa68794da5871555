using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;

namespace TorvaRia.UI
{
    /// <summary>
    /// Base of every screen's view model: owns its view, is the view's DataContext, and tells the
    /// bindings when a property changes.
    /// </summary>
    public class ViewModel<T> : IViewModel, INotifyPropertyChanged where T : FrameworkElement, new()
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public T View { get; private set; }

        FrameworkElement IViewModel.View => View;

        /// <summary>
        /// Makes the view when none is given.
        /// </summary>
        public ViewModel(T view = null)
        {
            View = view ?? new T();
            View.DataContext = this;
        }

        /// <summary>
        /// Notify(() => Property) raises PropertyChanged with that property's name.
        /// </summary>
        protected void Notify<TProperty>(Expression<Func<TProperty>> property)
        {
            var name = ((MemberExpression)property.Body).Member.Name;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Releases the view: it is unbound, and a window is closed.
        /// </summary>
        public virtual void Dispose()
        {
            if (View == null)
                return;
            View.DataContext = null;
            (View as Window)?.Close();
            View = null;
        }
    }
}
