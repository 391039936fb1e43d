/*
 * Runs the same rule checks against every attached command property through one table. Cases maps
 * a key built from the property's declaring type and name to the property, a factory for a fresh
 * control and an action that raises that control's event once. Names feeds the keys to each
 * Theory, so every test builds its own control and no state is shared between rows. Each raise
 * action must cause a real change every time it is called on the same control, because the swap
 * test raises three times in a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;
using Xamarin.Forms.Shapes;
using Xunit;
using static Xamarin.Forms.BehaviorsPack.Tests.AttachedCommandTests;

namespace Xamarin.Forms.BehaviorsPack.Tests
{
    // The rules every attached command property rests on, checked for each property: each raise
    // runs the current command once, a swapped command replaces the old one, CanExecute false
    // keeps Execute from running, null stops it, and another kind of object only stores it.
    public class CommandRuleTests
    {
        /// <summary>
        /// Wraps typed factory and raise lambdas into untyped ones so different control types fit
        /// one tuple type; the cast to T holds because each test passes raise only the object its
        /// own row's make built.
        /// </summary>
        static (BindableProperty Property, Func<BindableObject> Make, Action<BindableObject> Raise) Case<T>(
            BindableProperty property, Func<T> make, Action<T> raise) where T : BindableObject
        {
            return (property, () => make(), o => raise((T)o));
        }

        /// <summary>
        /// Disappearing follows an Appearing, so one call gives one of each, and the pair can
        /// repeat on the same page.
        /// </summary>
        static void AppearAndDisappear(Page page)
        {
            page.SendAppearing();
            page.SendDisappearing();
        }

        /// <summary>
        /// Adding the recognizer to a new BoxView gives it a Parent, which Pan and Pinch then pass
        /// as the view sending the update.
        /// </summary>
        static T OnBoxView<T>(T recognizer) where T : GestureRecognizer
        {
            new BoxView().GestureRecognizers.Add(recognizer);
            return recognizer;
        }

        /// <summary>
        /// Sends one update with TotalX 3, TotalY 4 and gesture id 7, with no preceding start; each
        /// call is expected to count as one run.
        /// </summary>
        static void Pan(PanGestureRecognizer pan)
        {
            ((IPanGestureController)pan).SendPan((Element)pan.Parent, 3, 4, 7);
        }

        /// <summary>
        /// Sends scale 1.5 with the origin at (0.5, 0.5).
        /// </summary>
        static void Pinch(PinchGestureRecognizer pinch)
        {
            ((IPinchGestureController)pinch).SendPinch((Element)pinch.Parent, 1.5, new Point(0.5, 0.5));
        }

        /// <summary>
        /// Moves one unit past the current ScrollY, so each call changes the position: from 0 the
        /// calls set 1, 2, 3.
        /// </summary>
        static void ScrollDown(ScrollView view)
        {
            ((IScrollViewController)view).SetScrolledPosition(0, view.ScrollY + 1);
        }

        static void RequestScroll(ScrollView view)
        {
            // Asks for (0, 10) without animation; the task is dropped because only the raise
            // matters.
            _ = view.ScrollToAsync(0, 10, false);
        }

        static void SelectOther(CollectionView view)
        {
            // Toggles between "a" and "b": from the initial null selection it picks "a", then "b",
            // then "a", so every call is a change.
            view.SelectedItem = Equals(view.SelectedItem, "a") ? "b" : "a";
        }

        static void FocusAndUnfocus(SearchHandler handler)
        {
            handler.SetIsFocused(true);
            handler.SetIsFocused(false);
        }

        /// <summary>
        /// ToDictionary throws on a duplicate key, so two rows for one property would fail the
        /// class as soon as the table is built.
        /// </summary>
        static readonly Dictionary<string, (BindableProperty Property, Func<BindableObject> Make, Action<BindableObject> Raise)> Cases = new[]
        {
            Case(GeometryGroups.InvalidateGeometryRequestedProperty, () => new GeometryGroup(), g => g.Children.Add(new RectangleGeometry())),
            Case(OpenGLViews.DisplayRequestedProperty, () => new OpenGLView(), v => v.Display()),
            Case(Pages.AppearingProperty, () => new ContentPage(), AppearAndDisappear),
            Case(Pages.DisappearingProperty, () => new ContentPage(), AppearAndDisappear),
            Case(Pages.LayoutChangedProperty, LaidOutPage, p => p.Layout(new Rectangle(0, 0, p.Width + 321, 480))),
            Case(PanGestureRecognizers.PanUpdatedProperty, () => OnBoxView(new PanGestureRecognizer()), Pan),
            Case(PanGestureRecognizers.PanUpdatedNotifyGestureIdProperty, () => OnBoxView(new PanGestureRecognizer()), Pan),
            Case(PanGestureRecognizers.PanUpdatedNotifyTotalXProperty, () => OnBoxView(new PanGestureRecognizer()), Pan),
            Case(PanGestureRecognizers.PanUpdatedNotifyTotalYProperty, () => OnBoxView(new PanGestureRecognizer()), Pan),
            Case(PinchGestureRecognizers.PinchUpdatedProperty, () => OnBoxView(new PinchGestureRecognizer()), Pinch),
            Case(PinchGestureRecognizers.PinchUpdatedNotifyScaleProperty, () => OnBoxView(new PinchGestureRecognizer()), Pinch),
            Case(Pickers.SelectedIndexChangedProperty, () => new Picker { ItemsSource = new[] { "a", "b" } }, p => p.SelectedIndex = p.SelectedIndex == 0 ? 1 : 0),
            Case(RadioButtons.CheckedChangedProperty, () => new RadioButton(), b => b.IsChecked = !b.IsChecked),
            Case(RadioButtons.CheckedChangedNotifyValueProperty, () => new RadioButton(), b => b.IsChecked = !b.IsChecked),
            Case(RefreshViews.RefreshingProperty, () => new RefreshView(), v => { v.IsRefreshing = false; v.IsRefreshing = true; }),
            Case(RowDefinitions.SizeChangedProperty, () => new RowDefinition(), r => r.Height = new GridLength(r.Height.Value + 1)),
            Case(ScrollViews.ScrolledProperty, () => new ScrollView(), ScrollDown),
            Case(ScrollViews.ScrolledNotifyScrollXProperty, () => new ScrollView(), ScrollDown),
            Case(ScrollViews.ScrolledNotifyScrollYProperty, () => new ScrollView(), ScrollDown),
            Case(ScrollViews.ScrollToRequestedProperty, () => new ScrollView { IsPlatformEnabled = true }, RequestScroll),
            Case(ScrollViews.ScrollToRequestedNotifyScrollXProperty, () => new ScrollView { IsPlatformEnabled = true }, RequestScroll),
            Case(ScrollViews.ScrollToRequestedNotifyScrollYProperty, () => new ScrollView { IsPlatformEnabled = true }, RequestScroll),
            Case(ScrollViews.ScrollToRequestedNotifyShouldAnimateProperty, () => new ScrollView { IsPlatformEnabled = true }, RequestScroll),
            Case(SearchBars.SearchButtonPressedProperty, () => new SearchBar(), b => ((ISearchBarController)b).OnSearchButtonPressed()),
            Case(SearchHandlers.FocusChangeRequestedProperty, () => new SearchHandler(), h => h.Focus()),
            Case(SearchHandlers.FocusChangeRequestedNotifyFocusProperty, () => new SearchHandler(), h => h.Focus()),
            Case(SearchHandlers.FocusChangeRequestedNotifyResultProperty, () => new SearchHandler(), h => h.Focus()),
            Case(SearchHandlers.FocusedProperty, () => new SearchHandler(), FocusAndUnfocus),
            Case(SearchHandlers.UnfocusedProperty, () => new SearchHandler(), FocusAndUnfocus),
            Case(SelectableItemsViews.SelectionChangedProperty, () => new CollectionView { SelectionMode = SelectionMode.Single }, SelectOther),
            Case(SelectableItemsViews.SelectionChangedNotifyPreviousSelectionProperty, () => new CollectionView { SelectionMode = SelectionMode.Single }, SelectOther),
            Case(SelectableItemsViews.SelectionChangedNotifyCurrentSelectionProperty, () => new CollectionView { SelectionMode = SelectionMode.Single }, SelectOther),
        }.ToDictionary(c => c.Property.DeclaringType.Name + "." + c.Property.PropertyName);

        public static IEnumerable<object[]> Names => Cases.Keys.Select(name => new object[] { name });

        [Theory]
        [MemberData(nameof(Names))]
        public void SwappedCommandRunsAloneOnceAndNullStopsIt(string name)
        {
            var (property, make, raise) = Cases[name];
            var control = make();
            var first = new List<object>();
            var second = new List<object>();

            control.SetValue(property, Recorder(first));
            raise(control);
            Assert.Single(first);

            // The first recorder still holds exactly one entry after this raise, which shows the
            // replaced command is no longer run.
            control.SetValue(property, Recorder(second));
            raise(control);
            Assert.Single(first);
            Assert.Single(second);

            // With null stored, the raise must not throw, and the second recorder stays at one
            // entry.
            control.SetValue(property, null);
            raise(control);
            Assert.Single(second);
        }

        [Theory]
        [MemberData(nameof(Names))]
        public void CanExecuteFalseKeepsCommandFromRunning(string name)
        {
            var (property, make, raise) = Cases[name];
            var control = make();
            var received = new List<object>();

            // Only CanExecute is false, and Execute would record if called, so an empty list shows
            // Execute never ran.
            control.SetValue(property, Recorder(received, canExecute: false));
            raise(control);

            Assert.Empty(received);
        }

        [Theory]
        [MemberData(nameof(Names))]
        public void OtherKindOfObjectStoresCommandWithoutHook(string name)
        {
            var (property, _, _) = Cases[name];
            // A Label is none of the control types in the table, so setting the property there is
            // expected only to store the value; the null and the second set check that swapping on
            // such an object keeps the last command stored.
            var label = new Label();
            var command = Recorder(new List<object>());

            label.SetValue(property, command);
            label.SetValue(property, null);
            label.SetValue(property, command);

            Assert.Same(command, label.GetValue(property));
        }
    }
}
