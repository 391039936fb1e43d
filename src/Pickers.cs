/*
 * Lets an ICommand attached to a Picker run each time its SelectedIndexChanged event fires, with a
 * null parameter. The change callback subscribes a shared static handler when the first command is
 * set and removes it when the command becomes null. The handler fetches whichever command the
 * picker holds at that moment.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class Pickers
    {
        public static ICommand GetSelectedIndexChanged(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(SelectedIndexChangedProperty);
        }

        private static void OnSelectedIndexChangedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as Picker;
            if (view != null)
            {
                if (oldValue == null && newValue != null)
                    view.SelectedIndexChanged += OnSelectedIndexChanged;
                else if (oldValue != null && newValue == null)
                    view.SelectedIndexChanged -= OnSelectedIndexChanged;
            }
        }

        private static void OnSelectedIndexChanged(object o, EventArgs eventArgs)
        {
            // The handler passes no index; CanExecute and Execute both get null.
            var command = GetSelectedIndexChanged((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region SelectedIndexChanged Property
        public static readonly BindableProperty SelectedIndexChangedProperty =
            BindableProperty.CreateAttached("SelectedIndexChanged", typeof(ICommand), typeof(Pickers), default(ICommand), BindingMode.OneWay, null, OnSelectedIndexChangedChanged);
        #endregion
    }
}
