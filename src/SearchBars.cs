/*
 * Runs a bound command with a null parameter when a SearchBar's search button is pressed. The
 * handler is subscribed only when the attached command goes from null to a value, and removed when
 * the command is set back to null.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class SearchBars
    {
        public static ICommand GetSearchButtonPressed(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(SearchButtonPressedProperty);
        }

        private static void OnSearchButtonPressedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Attaching the property to anything other than a SearchBar stores the command without
            // hooking an event.
            if (bindable is SearchBar searchBar)
            {
                if (oldValue == null && newValue != null)
                    searchBar.SearchButtonPressed += OnSearchButtonPressed;
                else if (oldValue != null && newValue == null)
                    searchBar.SearchButtonPressed -= OnSearchButtonPressed;
            }
        }

        private static void OnSearchButtonPressed(object o, System.EventArgs eventArgs)
        {
            // The command is read at press time, so replacing it with another command takes effect
            // without resubscribing.
            ICommand command = GetSearchButtonPressed((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        public static readonly BindableProperty SearchButtonPressedProperty =
         BindableProperty.CreateAttached ("SearchButtonPressed", typeof (ICommand), typeof (SearchBars), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnSearchButtonPressedChanged);
    }
}
