/*
 * Lets a SelectableItemsView run bound commands when its selection changes. Each attached ICommand
 * property subscribes its own handler when set from null to a command and unsubscribes it when set
 * back to null. The handler reads the command attached to the sender at event time and runs it
 * only if CanExecute allows. One property passes null, and the other two pass the previous or
 * current selection list taken from the event arguments.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class SelectableItemsViews
    {
        public static ICommand GetSelectionChanged(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(SelectionChangedProperty);
        }

        /// <summary>
        /// Replacing one command with another keeps the existing subscription and avoids a
        /// duplicate handler. On other control types the value is stored but nothing is hooked.
        /// </summary>
        private static void OnSelectionChangedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SelectableItemsView selectableItemsView)
            {
                if (oldValue == null && newValue != null)
                    selectableItemsView.SelectionChanged += OnSelectionChanged;
                else if (oldValue != null && newValue == null)
                    selectableItemsView.SelectionChanged -= OnSelectionChanged;
            }
        }

        /// <summary>
        /// Declared with plain EventArgs so that it can serve the SelectionChangedEventArgs event
        /// through contravariance; the command receives null.
        /// </summary>
        private static void OnSelectionChanged(object o, System.EventArgs eventArgs)
        {
            ICommand command = GetSelectionChanged((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        public static ICommand GetSelectionChangedNotifyPreviousSelection(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(SelectionChangedNotifyPreviousSelectionProperty);
        }

        private static void OnSelectionChangedNotifyPreviousSelectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SelectableItemsView selectableItemsView)
            {
                if (oldValue == null && newValue != null)
                    selectableItemsView.SelectionChanged += OnSelectionChangedNotifyPreviousSelection;
                else if (oldValue != null && newValue == null)
                    selectableItemsView.SelectionChanged -= OnSelectionChangedNotifyPreviousSelection;
            }
        }

        /// <summary>
        /// Passes PreviousSelection, the list of items selected before the change. In single
        /// selection, moving from item A to item B gives a list holding A.
        /// </summary>
        private static void OnSelectionChangedNotifyPreviousSelection(object o, SelectionChangedEventArgs eventArgs)
        {
            ICommand command = GetSelectionChangedNotifyPreviousSelection((BindableObject)o);
            if (command.CanExecute(eventArgs.PreviousSelection)) {
                command.Execute(eventArgs.PreviousSelection);
            }
        }

        public static ICommand GetSelectionChangedNotifyCurrentSelection(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(SelectionChangedNotifyCurrentSelectionProperty);
        }

        private static void OnSelectionChangedNotifyCurrentSelectionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SelectableItemsView selectableItemsView)
            {
                if (oldValue == null && newValue != null)
                    selectableItemsView.SelectionChanged += OnSelectionChangedNotifyCurrentSelection;
                else if (oldValue != null && newValue == null)
                    selectableItemsView.SelectionChanged -= OnSelectionChangedNotifyCurrentSelection;
            }
        }

        /// <summary>
        /// Passes CurrentSelection, the list after the change, so the command parameter is the list
        /// object itself rather than a single item.
        /// </summary>
        private static void OnSelectionChangedNotifyCurrentSelection(object o, SelectionChangedEventArgs eventArgs)
        {
            ICommand command = GetSelectionChangedNotifyCurrentSelection((BindableObject)o);
            if (command.CanExecute(eventArgs.CurrentSelection)) {
                command.Execute(eventArgs.CurrentSelection);
            }
        }

        /// <summary>
        /// The null default means no handler is attached until a command is set, and OneWay mode
        /// only carries the bound command into the property.
        /// </summary>
        public static readonly BindableProperty SelectionChangedProperty =
         BindableProperty.CreateAttached ("SelectionChanged", typeof (ICommand), typeof (SelectableItemsViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnSelectionChangedChanged);

        public static readonly BindableProperty SelectionChangedNotifyPreviousSelectionProperty =
         BindableProperty.CreateAttached ("SelectionChangedNotifyPreviousSelection", typeof (ICommand), typeof (SelectableItemsViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnSelectionChangedNotifyPreviousSelectionChanged);

        public static readonly BindableProperty SelectionChangedNotifyCurrentSelectionProperty =
         BindableProperty.CreateAttached ("SelectionChangedNotifyCurrentSelection", typeof (ICommand), typeof (SelectableItemsViews), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnSelectionChangedNotifyCurrentSelectionChanged);
    }
}
