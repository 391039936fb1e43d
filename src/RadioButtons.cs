/*
 * Turns a RadioButton's CheckedChanged event into command calls through two attached ICommand
 * properties, one passing null and one passing the event's Value. Each property's change callback
 * adds or removes a static handler on the button only when the command goes from null to set or
 * back. The handler fetches that property's command from the sender when the event fires. Both
 * properties can be set at once, adding two handlers to the same event.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class RadioButtons
    {
        public static ICommand GetCheckedChanged(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(CheckedChangedProperty);
        }

        private static void OnCheckedChangedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as RadioButton;
            if (view != null)
            {
                // Example: set A, then B, then null. The first subscribes, the second leaves the
                // handler in place so the next change runs B, and the third unsubscribes.
                if (oldValue == null && newValue != null)
                    view.CheckedChanged += OnCheckedChanged;
                else if (oldValue != null && newValue == null)
                    view.CheckedChanged -= OnCheckedChanged;
            }
        }

        private static void OnCheckedChanged(object o, EventArgs eventArgs)
        {
            var command = GetCheckedChanged((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region CheckedChanged Property
        public static readonly BindableProperty CheckedChangedProperty =
            BindableProperty.CreateAttached("CheckedChanged", typeof(ICommand), typeof(RadioButtons), default(ICommand), BindingMode.OneWay, null, OnCheckedChangedChanged);
        #endregion

        public static ICommand GetCheckedChangedNotifyValue(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(CheckedChangedNotifyValueProperty);
        }

        private static void OnCheckedChangedNotifyValueChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as RadioButton;
            if (view != null)
            {
                if (oldValue == null && newValue != null)
                    view.CheckedChanged += OnCheckedChangedNotifyValue;
                else if (oldValue != null && newValue == null)
                    view.CheckedChanged -= OnCheckedChangedNotifyValue;
            }
        }

        /// <summary>
        /// Value is the new checked state, passed boxed to CanExecute and Execute; the handler
        /// relies on the button being the event's sender.
        /// </summary>
        private static void OnCheckedChangedNotifyValue(object o, CheckedChangedEventArgs eventArgs)
        {
            var command = GetCheckedChangedNotifyValue((BindableObject)o);
            if (command.CanExecute(eventArgs.Value))
                command.Execute(eventArgs.Value);
        }

        #region CheckedChangedNotifyValue Property
        public static readonly BindableProperty CheckedChangedNotifyValueProperty =
            BindableProperty.CreateAttached("CheckedChangedNotifyValue", typeof(ICommand), typeof(RadioButtons), default(ICommand), BindingMode.OneWay, null, OnCheckedChangedNotifyValueChanged);
        #endregion
    }
}
