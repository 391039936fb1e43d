/*
 * Attaches two ICommand properties to a PinchGestureRecognizer: one runs its command on each
 * PinchUpdated with no parameter, the other passes the event's Scale. Each change callback adds a
 * handler bound to the recognizer when a command first appears and removes it when the command is
 * cleared. The handler reads the recognizer's current command when the event fires.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class PinchGestureRecognizers
    {
        public static ICommand GetPinchUpdated(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(PinchUpdatedProperty);
        }

        private static void OnPinchUpdatedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var recognizer = bindable as PinchGestureRecognizer;
            if (recognizer != null)
            {
                // Only null transitions change the subscription, so swapping commands never
                // doubles the handler. PinchUpdated's sender is the view, so each handler is bound
                // to its recognizer, which holds the command; removing the same pair finds it again.
                if (oldValue == null && newValue != null)
                    recognizer.PinchUpdated += recognizer.OnPinchUpdated;
                else if (oldValue != null && newValue == null)
                    recognizer.PinchUpdated -= recognizer.OnPinchUpdated;
            }
        }

        /// <summary>
        /// Event arguments are accepted as EventArgs and unused, so the command gets null.
        /// </summary>
        private static void OnPinchUpdated(this PinchGestureRecognizer recognizer, object o, EventArgs eventArgs)
        {
            var command = GetPinchUpdated(recognizer);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region PinchUpdated Property
        /// <summary>
        /// Default null and one-way; the callback ignores objects that are not pinch recognizers,
        /// so the value is stored on them but nothing fires.
        /// </summary>
        public static readonly BindableProperty PinchUpdatedProperty =
            BindableProperty.CreateAttached("PinchUpdated", typeof(ICommand), typeof(PinchGestureRecognizers), default(ICommand), BindingMode.OneWay, null, OnPinchUpdatedChanged);
        #endregion

        public static ICommand GetPinchUpdatedNotifyScale(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(PinchUpdatedNotifyScaleProperty);
        }

        private static void OnPinchUpdatedNotifyScaleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var recognizer = bindable as PinchGestureRecognizer;
            if (recognizer != null)
            {
                // Swapping one non-null command for another matches neither branch and keeps one
                // subscription; clearing to null removes the delegate made from the same
                // recognizer and method.
                if (oldValue == null && newValue != null)
                    recognizer.PinchUpdated += recognizer.OnPinchUpdatedNotifyScale;
                else if (oldValue != null && newValue == null)
                    recognizer.PinchUpdated -= recognizer.OnPinchUpdatedNotifyScale;
            }
        }

        /// <summary>
        /// Scale goes to CanExecute and Execute as a boxed double, the same value for both calls.
        /// </summary>
        private static void OnPinchUpdatedNotifyScale(this PinchGestureRecognizer recognizer, object o, PinchGestureUpdatedEventArgs eventArgs)
        {
            var command = GetPinchUpdatedNotifyScale(recognizer);
            if (command.CanExecute(eventArgs.Scale))
                command.Execute(eventArgs.Scale);
        }

        #region PinchUpdatedNotifyScale Property
        public static readonly BindableProperty PinchUpdatedNotifyScaleProperty =
            BindableProperty.CreateAttached("PinchUpdatedNotifyScale", typeof(ICommand), typeof(PinchGestureRecognizers), default(ICommand), BindingMode.OneWay, null, OnPinchUpdatedNotifyScaleChanged);
        #endregion
    }
}
