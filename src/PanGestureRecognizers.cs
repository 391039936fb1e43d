/*
 * Attaches four ICommand properties to a PanGestureRecognizer so its PanUpdated event runs
 * commands: one with no parameter, and three that pass the event's GestureId, TotalX or TotalY.
 * Each property's change callback subscribes a handler bound to the recognizer when a command
 * first appears and removes it when the command is cleared. The handlers are extension methods on
 * the recognizer, so each delegate carries its recognizer as the first argument and fetches that
 * property's current command from it when the event fires. All four can be set together, and each
 * adds its own handler to the same event.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class PanGestureRecognizers
    {
        public static ICommand GetPanUpdated(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(PanUpdatedProperty);
        }

        private static void OnPanUpdatedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var recognizer = bindable as PanGestureRecognizer;
            if (recognizer != null)
            {
                // Only the null-to-command and command-to-null transitions change the
                // subscription, so replacing the command never adds a second handler. PanUpdated's
                // sender is the view, so each handler is bound to its recognizer, which holds the
                // command; removing the same pair finds the handler again.
                if (oldValue == null && newValue != null)
                    recognizer.PanUpdated += recognizer.OnPanUpdated;
                else if (oldValue != null && newValue == null)
                    recognizer.PanUpdated -= recognizer.OnPanUpdated;
            }
        }

        /// <summary>
        /// Takes the event's arguments as plain EventArgs and ignores them; the command gets null
        /// for both CanExecute and Execute.
        /// </summary>
        private static void OnPanUpdated(this PanGestureRecognizer recognizer, object o, EventArgs eventArgs)
        {
            var command = GetPanUpdated(recognizer);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region PanUpdated Property
        /// <summary>
        /// Registered with the static class as declaring type, default null and one-way binding;
        /// OnPanUpdatedChanged runs on each change of the value on any object, but acts only on pan
        /// recognizers.
        /// </summary>
        public static readonly BindableProperty PanUpdatedProperty =
            BindableProperty.CreateAttached("PanUpdated", typeof(ICommand), typeof(PanGestureRecognizers), default(ICommand), BindingMode.OneWay, null, OnPanUpdatedChanged);
        #endregion

        public static ICommand GetPanUpdatedNotifyGestureId(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(PanUpdatedNotifyGestureIdProperty);
        }

        private static void OnPanUpdatedNotifyGestureIdChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var recognizer = bindable as PanGestureRecognizer;
            if (recognizer != null)
            {
                // Same subscription rule as PanUpdated: swapping one command for another keeps one
                // handler, which finds the new command at the next event.
                if (oldValue == null && newValue != null)
                    recognizer.PanUpdated += recognizer.OnPanUpdatedNotifyGestureId;
                else if (oldValue != null && newValue == null)
                    recognizer.PanUpdated -= recognizer.OnPanUpdatedNotifyGestureId;
            }
        }

        /// <summary>
        /// GestureId is passed to both CanExecute and Execute, so a command can refuse or act per
        /// gesture; being an int, it reaches the command boxed as object.
        /// </summary>
        private static void OnPanUpdatedNotifyGestureId(this PanGestureRecognizer recognizer, object o, PanUpdatedEventArgs eventArgs)
        {
            var command = GetPanUpdatedNotifyGestureId(recognizer);
            if (command.CanExecute(eventArgs.GestureId))
                command.Execute(eventArgs.GestureId);
        }

        #region PanUpdatedNotifyGestureId Property
        /// <summary>
        /// Independent of PanUpdatedProperty: setting both on one recognizer adds two handlers, so
        /// each pan update runs both commands.
        /// </summary>
        public static readonly BindableProperty PanUpdatedNotifyGestureIdProperty =
            BindableProperty.CreateAttached("PanUpdatedNotifyGestureId", typeof(ICommand), typeof(PanGestureRecognizers), default(ICommand), BindingMode.OneWay, null, OnPanUpdatedNotifyGestureIdChanged);
        #endregion

        public static ICommand GetPanUpdatedNotifyTotalX(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(PanUpdatedNotifyTotalXProperty);
        }

        private static void OnPanUpdatedNotifyTotalXChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var recognizer = bindable as PanGestureRecognizer;
            if (recognizer != null)
            {
                if (oldValue == null && newValue != null)
                    recognizer.PanUpdated += recognizer.OnPanUpdatedNotifyTotalX;
                else if (oldValue != null && newValue == null)
                    recognizer.PanUpdated -= recognizer.OnPanUpdatedNotifyTotalX;
            }
        }

        /// <summary>
        /// Passes TotalX, the total change in X that the event reports, to CanExecute and then to
        /// Execute; both calls receive the same value from one event.
        /// </summary>
        private static void OnPanUpdatedNotifyTotalX(this PanGestureRecognizer recognizer, object o, PanUpdatedEventArgs eventArgs)
        {
            var command = GetPanUpdatedNotifyTotalX(recognizer);
            if (command.CanExecute(eventArgs.TotalX))
                command.Execute(eventArgs.TotalX);
        }

        #region PanUpdatedNotifyTotalX Property
        public static readonly BindableProperty PanUpdatedNotifyTotalXProperty =
            BindableProperty.CreateAttached("PanUpdatedNotifyTotalX", typeof(ICommand), typeof(PanGestureRecognizers), default(ICommand), BindingMode.OneWay, null, OnPanUpdatedNotifyTotalXChanged);
        #endregion

        public static ICommand GetPanUpdatedNotifyTotalY(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(PanUpdatedNotifyTotalYProperty);
        }

        private static void OnPanUpdatedNotifyTotalYChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var recognizer = bindable as PanGestureRecognizer;
            if (recognizer != null)
            {
                if (oldValue == null && newValue != null)
                    recognizer.PanUpdated += recognizer.OnPanUpdatedNotifyTotalY;
                else if (oldValue != null && newValue == null)
                    recognizer.PanUpdated -= recognizer.OnPanUpdatedNotifyTotalY;
            }
        }

        /// <summary>
        /// Mirrors the TotalX handler with TotalY, so binding both lets one command see X and
        /// another see Y from each PanUpdated.
        /// </summary>
        private static void OnPanUpdatedNotifyTotalY(this PanGestureRecognizer recognizer, object o, PanUpdatedEventArgs eventArgs)
        {
            var command = GetPanUpdatedNotifyTotalY(recognizer);
            if (command.CanExecute(eventArgs.TotalY))
                command.Execute(eventArgs.TotalY);
        }

        #region PanUpdatedNotifyTotalY Property
        public static readonly BindableProperty PanUpdatedNotifyTotalYProperty =
            BindableProperty.CreateAttached("PanUpdatedNotifyTotalY", typeof(ICommand), typeof(PanGestureRecognizers), default(ICommand), BindingMode.OneWay, null, OnPanUpdatedNotifyTotalYChanged);
        #endregion
    }
}
