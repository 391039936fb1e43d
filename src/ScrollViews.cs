/*
 * Lets a ScrollView run bound commands when it scrolls or is asked to scroll, by pairing each
 * attached ICommand property with a change callback and an event handler. Setting a property from
 * null to a command subscribes the matching handler to the view's event, and setting it back to
 * null unsubscribes it. When the event fires, the handler reads the command currently attached to
 * the sender and runs it if CanExecute allows, passing either nothing or one field of the event
 * arguments. Each property adds its own handler, so one event can run several commands on the same
 * view.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class ScrollViews
    {
        /// <summary>
        /// The Scrolled handler calls this at event time, so a command replaced by another non-null
        /// command is picked up without resubscribing.
        /// </summary>
        public static ICommand GetScrolled(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ScrolledProperty);
        }

        /// <summary>
        /// Only null-to-command and command-to-null transitions touch the subscription, so
        /// replacing one command with another keeps a single handler instead of adding a second. On
        /// anything that is not a ScrollView the value is stored but no event is hooked, so the
        /// command never runs.
        /// </summary>
        private static void OnScrolledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScrollView scrollView)
            {
                if (oldValue == null && newValue != null)
                    scrollView.Scrolled += OnScrolled;
                else if (oldValue != null && newValue == null)
                    scrollView.Scrolled -= OnScrolled;
            }
        }

        /// <summary>
        /// Declared with plain EventArgs: C# method group conversion accepts it for the
        /// ScrolledEventArgs event because parameter types may be contravariant. The command gets
        /// null as its parameter.
        /// </summary>
        private static void OnScrolled(object o, System.EventArgs eventArgs)
        {
            // The sender is cast back to BindableObject so that the command attached to that same
            // object is read.
            ICommand command = GetScrolled((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        public static ICommand GetScrolledNotifyScrollX(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ScrolledNotifyScrollXProperty);
        }

        /// <summary>
        /// Uses the same transition rule as the Scrolled property, but hooks the handler that
        /// forwards the horizontal offset.
        /// </summary>
        private static void OnScrolledNotifyScrollXChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScrollView scrollView)
            {
                if (oldValue == null && newValue != null)
                    scrollView.Scrolled += OnScrolledNotifyScrollX;
                else if (oldValue != null && newValue == null)
                    scrollView.Scrolled -= OnScrolledNotifyScrollX;
            }
        }

        /// <summary>
        /// Passes ScrollX, a boxed double, to both CanExecute and Execute. For a scroll to ScrollX
        /// 0 and ScrollY 120, this command receives 0.0 while the ScrollY command receives 120.0.
        /// </summary>
        private static void OnScrolledNotifyScrollX(object o, ScrolledEventArgs eventArgs)
        {
            ICommand command = GetScrolledNotifyScrollX((BindableObject)o);
            if (command.CanExecute(eventArgs.ScrollX)) {
                command.Execute(eventArgs.ScrollX);
            }
        }

        public static ICommand GetScrolledNotifyScrollY(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ScrolledNotifyScrollYProperty);
        }

        /// <summary>
        /// Hooks the vertical-offset handler on the same null and non-null transitions.
        /// </summary>
        private static void OnScrolledNotifyScrollYChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScrollView scrollView)
            {
                if (oldValue == null && newValue != null)
                    scrollView.Scrolled += OnScrolledNotifyScrollY;
                else if (oldValue != null && newValue == null)
                    scrollView.Scrolled -= OnScrolledNotifyScrollY;
            }
        }

        /// <summary>
        /// Forwards ScrollY as a boxed double, so a command that expects another type must convert
        /// the parameter itself.
        /// </summary>
        private static void OnScrolledNotifyScrollY(object o, ScrolledEventArgs eventArgs)
        {
            ICommand command = GetScrolledNotifyScrollY((BindableObject)o);
            if (command.CanExecute(eventArgs.ScrollY)) {
                command.Execute(eventArgs.ScrollY);
            }
        }

        public static ICommand GetScrollToRequested(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ScrollToRequestedProperty);
        }

        /// <summary>
        /// Hooks ScrollToRequested rather than Scrolled, with the same null and non-null transition
        /// rule.
        /// </summary>
        private static void OnScrollToRequestedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScrollView scrollView)
            {
                if (oldValue == null && newValue != null)
                    scrollView.ScrollToRequested += OnScrollToRequested;
                else if (oldValue != null && newValue == null)
                    scrollView.ScrollToRequested -= OnScrollToRequested;
            }
        }

        /// <summary>
        /// Like OnScrolled, this accepts plain EventArgs for the ScrollToRequestedEventArgs event
        /// and passes null to the command.
        /// </summary>
        private static void OnScrollToRequested(object o, System.EventArgs eventArgs)
        {
            ICommand command = GetScrollToRequested((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        public static ICommand GetScrollToRequestedNotifyScrollX(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ScrollToRequestedNotifyScrollXProperty);
        }

        private static void OnScrollToRequestedNotifyScrollXChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScrollView scrollView)
            {
                if (oldValue == null && newValue != null)
                    scrollView.ScrollToRequested += OnScrollToRequestedNotifyScrollX;
                else if (oldValue != null && newValue == null)
                    scrollView.ScrollToRequested -= OnScrollToRequestedNotifyScrollX;
            }
        }

        /// <summary>
        /// Forwards the ScrollX carried by the request arguments as the command parameter.
        /// </summary>
        private static void OnScrollToRequestedNotifyScrollX(object o, ScrollToRequestedEventArgs eventArgs)
        {
            ICommand command = GetScrollToRequestedNotifyScrollX((BindableObject)o);
            if (command.CanExecute(eventArgs.ScrollX)) {
                command.Execute(eventArgs.ScrollX);
            }
        }

        public static ICommand GetScrollToRequestedNotifyScrollY(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ScrollToRequestedNotifyScrollYProperty);
        }

        private static void OnScrollToRequestedNotifyScrollYChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScrollView scrollView)
            {
                if (oldValue == null && newValue != null)
                    scrollView.ScrollToRequested += OnScrollToRequestedNotifyScrollY;
                else if (oldValue != null && newValue == null)
                    scrollView.ScrollToRequested -= OnScrollToRequestedNotifyScrollY;
            }
        }

        /// <summary>
        /// Forwards the requested ScrollY as a boxed double in the same way.
        /// </summary>
        private static void OnScrollToRequestedNotifyScrollY(object o, ScrollToRequestedEventArgs eventArgs)
        {
            ICommand command = GetScrollToRequestedNotifyScrollY((BindableObject)o);
            if (command.CanExecute(eventArgs.ScrollY)) {
                command.Execute(eventArgs.ScrollY);
            }
        }

        public static ICommand GetScrollToRequestedNotifyShouldAnimate(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(ScrollToRequestedNotifyShouldAnimateProperty);
        }

        private static void OnScrollToRequestedNotifyShouldAnimateChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is ScrollView scrollView)
            {
                if (oldValue == null && newValue != null)
                    scrollView.ScrollToRequested += OnScrollToRequestedNotifyShouldAnimate;
                else if (oldValue != null && newValue == null)
                    scrollView.ScrollToRequested -= OnScrollToRequestedNotifyShouldAnimate;
            }
        }

        /// <summary>
        /// Forwards ShouldAnimate, a boxed bool, so one command can tell an animated request from
        /// an instant one.
        /// </summary>
        private static void OnScrollToRequestedNotifyShouldAnimate(object o, ScrollToRequestedEventArgs eventArgs)
        {
            ICommand command = GetScrollToRequestedNotifyShouldAnimate((BindableObject)o);
            if (command.CanExecute(eventArgs.ShouldAnimate)) {
                command.Execute(eventArgs.ShouldAnimate);
            }
        }

        /// <summary>
        /// Static field initializers run before any of these fields is read, so the getters above
        /// always see them set even though they are declared last. The callback named here is the
        /// only place its handler is added or removed. OneWay mode carries a bound command into the
        /// property and never writes back.
        /// </summary>
        public static readonly BindableProperty ScrolledProperty =
         BindableProperty.CreateAttached ("Scrolled", typeof (ICommand), typeof (ScrollViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnScrolledChanged);

        /// <summary>
        /// The default is null, so no handler exists until a command is set. Each property pairs
        /// with exactly one callback and one handler.
        /// </summary>
        public static readonly BindableProperty ScrolledNotifyScrollXProperty =
         BindableProperty.CreateAttached ("ScrolledNotifyScrollX", typeof (ICommand), typeof (ScrollViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnScrolledNotifyScrollXChanged);

        public static readonly BindableProperty ScrolledNotifyScrollYProperty =
         BindableProperty.CreateAttached ("ScrolledNotifyScrollY", typeof (ICommand), typeof (ScrollViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnScrolledNotifyScrollYChanged);

        public static readonly BindableProperty ScrollToRequestedProperty =
         BindableProperty.CreateAttached ("ScrollToRequested", typeof (ICommand), typeof (ScrollViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnScrollToRequestedChanged);

        public static readonly BindableProperty ScrollToRequestedNotifyScrollXProperty =
         BindableProperty.CreateAttached ("ScrollToRequestedNotifyScrollX", typeof (ICommand), typeof (ScrollViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnScrollToRequestedNotifyScrollXChanged);

        public static readonly BindableProperty ScrollToRequestedNotifyScrollYProperty =
         BindableProperty.CreateAttached ("ScrollToRequestedNotifyScrollY", typeof (ICommand), typeof (ScrollViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnScrollToRequestedNotifyScrollYChanged);

        public static readonly BindableProperty ScrollToRequestedNotifyShouldAnimateProperty =
         BindableProperty.CreateAttached ("ScrollToRequestedNotifyShouldAnimate", typeof (ICommand), typeof (ScrollViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnScrollToRequestedNotifyShouldAnimateChanged);
    }
}
