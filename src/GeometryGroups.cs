/*
 * Lets a GeometryGroup run a bound command, with a null parameter, whenever it raises
 * InvalidateGeometryRequested. The handler is added when the attached command changes from null to
 * a value and removed when it returns to null. It reads the command from the sender each time, so
 * swapping commands needs no resubscription.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace Xamarin.Forms.BehaviorsPack
{
    public static class GeometryGroups
    {
        public static ICommand GetInvalidateGeometryRequested(BindableObject bindableObject)
        {
            return (ICommand)bindableObject.GetValue(InvalidateGeometryRequestedProperty);
        }

        private static void OnInvalidateGeometryRequestedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // On anything that is not a GeometryGroup, the command is stored but never run.
            if (bindable is GeometryGroup geometryGroup)
            {
                if (oldValue == null && newValue != null)
                    geometryGroup.InvalidateGeometryRequested += OnInvalidateGeometryRequested;
                else if (oldValue != null && newValue == null)
                    geometryGroup.InvalidateGeometryRequested -= OnInvalidateGeometryRequested;
            }
        }

        private static void OnInvalidateGeometryRequested(object o, System.EventArgs eventArgs)
        {
            ICommand command = GetInvalidateGeometryRequested((BindableObject)o);
            if (command.CanExecute(null)) {
                command.Execute(null);
            }
        }

        public static readonly BindableProperty InvalidateGeometryRequestedProperty =
         BindableProperty.CreateAttached ("InvalidateGeometryRequested", typeof (ICommand), typeof (GeometryGroups), default(ICommand),
             BindingMode.OneWay,
             propertyChanged: OnInvalidateGeometryRequestedChanged);
    }
}
