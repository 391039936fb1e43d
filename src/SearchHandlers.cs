/*
 * Lets a SearchHandler run bound commands on focus requests and focus changes. Each attached
 * ICommand property has a change callback that adds its handler when the value goes from null to a
 * command and removes it when the value returns to null. The handler reads the current command
 * from the sender and runs it if CanExecute allows. Three properties hang off FocusChangeRequested
 * and pass nothing, the Focus flag or the Result flag, while two more hang off Focused and
 * Unfocused and pass null. Because each property has its own handler, one request can run up to
 * three commands, in the order their properties were first set.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class SearchHandlers
    {
        public static ICommand GetFocusChangeRequested(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(FocusChangeRequestedProperty);
        }

        /// <summary>
        /// Only null and non-null transitions change the subscription, so switching between two
        /// commands never adds a second handler. On an object that is not a SearchHandler, nothing
        /// is hooked.
        /// </summary>
        private static void OnFocusChangeRequestedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SearchHandler searchHandler)
            {
                if (oldValue == null && newValue != null)
                    searchHandler.FocusChangeRequested += OnFocusChangeRequested;
                else if (oldValue != null && newValue == null)
                    searchHandler.FocusChangeRequested -= OnFocusChangeRequested;
            }
        }

        /// <summary>
        /// Accepts plain EventArgs for the FocusRequestArgs event through method group
        /// contravariance, and passes null to the command.
        /// </summary>
        private static void OnFocusChangeRequested(object o, System.EventArgs eventArgs)
        {
            ICommand command = GetFocusChangeRequested((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        /// <summary>
        /// OnFocusChangeRequestedNotifyFocus reads this at event time, so the command can be
        /// swapped while the handler stays subscribed.
        /// </summary>
        public static ICommand GetFocusChangeRequestedNotifyFocus(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(FocusChangeRequestedNotifyFocusProperty);
        }

        private static void OnFocusChangeRequestedNotifyFocusChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SearchHandler searchHandler)
            {
                if (oldValue == null && newValue != null)
                    searchHandler.FocusChangeRequested += OnFocusChangeRequestedNotifyFocus;
                else if (oldValue != null && newValue == null)
                    searchHandler.FocusChangeRequested -= OnFocusChangeRequestedNotifyFocus;
            }
        }

        /// <summary>
        /// Forwards Focus as a boxed bool to both CanExecute and Execute.
        /// </summary>
        private static void OnFocusChangeRequestedNotifyFocus(object o, VisualElement.FocusRequestArgs eventArgs)
        {
            ICommand command = GetFocusChangeRequestedNotifyFocus((BindableObject)o);
            if (command.CanExecute(eventArgs.Focus)) {
                command.Execute(eventArgs.Focus);
            }
        }

        public static ICommand GetFocusChangeRequestedNotifyResult(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(FocusChangeRequestedNotifyResultProperty);
        }

        private static void OnFocusChangeRequestedNotifyResultChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SearchHandler searchHandler)
            {
                if (oldValue == null && newValue != null)
                    searchHandler.FocusChangeRequested += OnFocusChangeRequestedNotifyResult;
                else if (oldValue != null && newValue == null)
                    searchHandler.FocusChangeRequested -= OnFocusChangeRequestedNotifyResult;
            }
        }

        /// <summary>
        /// Result is read when this handler runs, which is after any handlers added earlier. The
        /// command receives a boxed copy, so it cannot change the Result seen by the code that
        /// raised the event.
        /// </summary>
        private static void OnFocusChangeRequestedNotifyResult(object o, VisualElement.FocusRequestArgs eventArgs)
        {
            ICommand command = GetFocusChangeRequestedNotifyResult((BindableObject)o);
            if (command.CanExecute(eventArgs.Result)) {
                command.Execute(eventArgs.Result);
            }
        }

        public static ICommand GetFocused(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(FocusedProperty);
        }

        /// <summary>
        /// Hooks the Focused event with the same transition rule.
        /// </summary>
        private static void OnFocusedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SearchHandler searchHandler)
            {
                if (oldValue == null && newValue != null)
                    searchHandler.Focused += OnFocused;
                else if (oldValue != null && newValue == null)
                    searchHandler.Focused -= OnFocused;
            }
        }

        /// <summary>
        /// Runs with a null parameter, because nothing from the event arguments is forwarded.
        /// </summary>
        private static void OnFocused(object o, System.EventArgs eventArgs)
        {
            ICommand command = GetFocused((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        public static ICommand GetUnfocused(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(UnfocusedProperty);
        }

        /// <summary>
        /// Unfocused has its own property and handler, so separate commands can be bound to gaining
        /// focus and losing focus.
        /// </summary>
        private static void OnUnfocusedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SearchHandler searchHandler)
            {
                if (oldValue == null && newValue != null)
                    searchHandler.Unfocused += OnUnfocused;
                else if (oldValue != null && newValue == null)
                    searchHandler.Unfocused -= OnUnfocused;
            }
        }

        private static void OnUnfocused(object o, System.EventArgs eventArgs)
        {
            ICommand command = GetUnfocused((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        /// <summary>
        /// Each property has a null default and one-way binding, and the callback named here is the
        /// only place its handler is added or removed.
        /// </summary>
        public static readonly BindableProperty FocusChangeRequestedProperty =
         BindableProperty.CreateAttached ("FocusChangeRequested", typeof (ICommand), typeof (SearchHandlers), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnFocusChangeRequestedChanged);

        public static readonly BindableProperty FocusChangeRequestedNotifyFocusProperty =
         BindableProperty.CreateAttached ("FocusChangeRequestedNotifyFocus", typeof (ICommand), typeof (SearchHandlers), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnFocusChangeRequestedNotifyFocusChanged);

        /// <summary>
        /// This property pairs with OnFocusChangeRequestedNotifyResult, so setting it together with
        /// FocusChangeRequestedNotifyFocus subscribes two handlers to the same event.
        /// </summary>
        public static readonly BindableProperty FocusChangeRequestedNotifyResultProperty =
         BindableProperty.CreateAttached ("FocusChangeRequestedNotifyResult", typeof (ICommand), typeof (SearchHandlers), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnFocusChangeRequestedNotifyResultChanged);

        public static readonly BindableProperty FocusedProperty =
         BindableProperty.CreateAttached ("Focused", typeof (ICommand), typeof (SearchHandlers), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnFocusedChanged);

        public static readonly BindableProperty UnfocusedProperty =
         BindableProperty.CreateAttached ("Unfocused", typeof (ICommand), typeof (SearchHandlers), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnUnfocusedChanged);
    }
}
