/*
 * Exposes three attached ICommand properties that turn a Page's Appearing, Disappearing and
 * LayoutChanged events into command calls. Each property has the same shape: a getter, a change
 * callback that adds or removes one static handler on the page, and that handler. The handler
 * looks up the property's current command on the sender and runs it with a null parameter if
 * CanExecute allows. The three properties are independent, so a page can carry any mix of them.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class Pages
    {
        public static ICommand GetAppearing(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(AppearingProperty);
        }

        private static void OnAppearingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var page = bindable as Page;
            if (page != null)
            {
                // Trace: setting command A (null to A) subscribes; replacing it with B (A to B)
                // matches neither branch, leaving one handler that now finds B; clearing it (B to
                // null) unsubscribes. Setting the property on something that is not a Page stores
                // the value but never subscribes.
                if (oldValue == null && newValue != null)
                    page.Appearing += OnAppearing;
                else if (oldValue != null && newValue == null)
                    page.Appearing -= OnAppearing;
            }
        }

        private static void OnAppearing(object o, EventArgs eventArgs)
        {
            // The command is read from the sender rather than captured, so the handler relies on
            // the page raising Appearing with itself as sender, and one static method serves every
            // page.
            var command = GetAppearing((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region Appearing Property
        /// <summary>
        /// Defaults to null and binds one-way, with no validation callback; OnAppearingChanged runs
        /// on every value change.
        /// </summary>
        public static readonly BindableProperty AppearingProperty =
            BindableProperty.CreateAttached("Appearing", typeof(ICommand), typeof(Pages), default(ICommand), BindingMode.OneWay, null, OnAppearingChanged);
        #endregion

        public static ICommand GetDisappearing(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(DisappearingProperty);
        }

        private static void OnDisappearingChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var page = bindable as Page;
            if (page != null)
            {
                if (oldValue == null && newValue != null)
                    page.Disappearing += OnDisappearing;
                else if (oldValue != null && newValue == null)
                    page.Disappearing -= OnDisappearing;
            }
        }

        private static void OnDisappearing(object o, EventArgs eventArgs)
        {
            var command = GetDisappearing((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region Disappearing Property
        public static readonly BindableProperty DisappearingProperty =
            BindableProperty.CreateAttached("Disappearing", typeof(ICommand), typeof(Pages), default(ICommand), BindingMode.OneWay, null, OnDisappearingChanged);
        #endregion

        public static ICommand GetLayoutChanged(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(LayoutChangedProperty);
        }

        private static void OnLayoutChangedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var page = bindable as Page;
            if (page != null)
            {
                if (oldValue == null && newValue != null)
                    page.LayoutChanged += OnLayoutChanged;
                else if (oldValue != null && newValue == null)
                    page.LayoutChanged -= OnLayoutChanged;
            }
        }

        private static void OnLayoutChanged(object o, EventArgs eventArgs)
        {
            var command = GetLayoutChanged((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region LayoutChanged Property
        public static readonly BindableProperty LayoutChangedProperty =
            BindableProperty.CreateAttached("LayoutChanged", typeof(ICommand), typeof(Pages), default(ICommand), BindingMode.OneWay, null, OnLayoutChangedChanged);
        #endregion
    }
}
