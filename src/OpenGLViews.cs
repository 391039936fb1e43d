/*
 * Lets an ICommand attached to an OpenGLView run whenever the view raises DisplayRequested.
 * Setting the attached property drives the subscription through its change callback, and the event
 * handler reads the command back from the view when the event fires.
 */
using System;
using System.Windows.Input;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class OpenGLViews
    {
        public static ICommand GetDisplayRequested(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(DisplayRequestedProperty);
        }

        private static void OnDisplayRequestedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = bindable as OpenGLView;
            if (view != null)
            {
                // Only null-to-command and command-to-null changes touch the subscription, so
                // swapping one command for another keeps a single handler, and the next event runs
                // the new command.
                if (oldValue == null && newValue != null)
                    view.DisplayRequested += OnDisplayRequested;
                else if (oldValue != null && newValue == null)
                    view.DisplayRequested -= OnDisplayRequested;
            }
        }

        private static void OnDisplayRequested(object o, EventArgs eventArgs)
        {
            var command = GetDisplayRequested((BindableObject)o);
            if (command.CanExecute(null))
                command.Execute(null);
        }

        #region Display Requested Property
        public static readonly BindableProperty DisplayRequestedProperty =
            BindableProperty.CreateAttached("DisplayRequested", typeof(ICommand), typeof(OpenGLViews), default(ICommand), BindingMode.OneWay, null, OnDisplayRequestedChanged);
        #endregion
    }
}
