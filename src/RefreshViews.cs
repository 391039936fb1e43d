/*
 * Lets an ICommand attached to a RefreshView run, with a null parameter, each time the view raises
 * Refreshing. The change callback subscribes a shared static handler when a command is first set
 * and removes it when the command is cleared. Replacing one command with another keeps one
 * handler, which reads the current command from the view when the event fires.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class RefreshViews
    {
        public static ICommand GetRefreshing(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(RefreshingProperty);
        }

        private static void OnRefreshingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as RefreshView;
            if (view != null)
            {
                if (oldValue == null && newValue != null)
                    view.Refreshing += OnRefreshing;
                else if (oldValue != null && newValue == null)
                    view.Refreshing -= OnRefreshing;
            }
        }

        private static void OnRefreshing(object o, EventArgs eventArgs)
        {
            var command = GetRefreshing((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region Refreshing Property
        public static readonly BindableProperty RefreshingProperty =
            BindableProperty.CreateAttached("Refreshing", typeof(ICommand), typeof(RefreshViews), default(ICommand), BindingMode.OneWay, null, OnRefreshingChanged);
        #endregion
    }
}
