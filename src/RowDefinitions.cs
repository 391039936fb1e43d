/*
 * Lets an ICommand attached to a RowDefinition run, with a null parameter, each time the row
 * raises SizeChanged. The change callback subscribes a shared static handler when a command first
 * appears and removes it when the value returns to null, ignoring any other object type.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class RowDefinitions
    {
        public static ICommand GetSizeChanged(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(SizeChangedProperty);
        }

        private static void OnSizeChangedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var rowDefinition = bindable as RowDefinition;
            if (rowDefinition != null)
            {
                if (oldValue == null && newValue != null)
                    rowDefinition.SizeChanged += OnSizeChanged;
                else if (oldValue != null && newValue == null)
                    rowDefinition.SizeChanged -= OnSizeChanged;
            }
        }

        private static void OnSizeChanged(object o, EventArgs eventArgs)
        {
            // The command is looked up on the sender when the event fires, so this relies on the
            // RowDefinition raising SizeChanged with itself as sender.
            var command = GetSizeChanged((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region SizeChanged Property
        public static readonly BindableProperty SizeChangedProperty =
            BindableProperty.CreateAttached("SizeChanged", typeof(ICommand), typeof(RowDefinitions), default(ICommand), BindingMode.OneWay, null, OnSizeChangedChanged);
        #endregion
    }
}
