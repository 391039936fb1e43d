/*
 * Checks, one control type at a time, which parameter each attached command property passes when
 * its control's event fires. Every test builds a control, attaches commands made by Recorder,
 * raises the event once or twice and compares the recorded parameters. In these tests, properties
 * without Notify in their name pass null, while the Notify properties pass one value taken from
 * the event arguments. Recorder and LaidOutPage are internal so the other test classes reuse them
 * through a static using.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;
using Xamarin.Forms.Shapes;
using Xunit;

namespace Xamarin.Forms.BehaviorsPack.Tests
{
    // Each test plays the host: it raises the control's event through the public Xamarin.Forms
    // members a platform renderer calls, and checks what the attached commands received.
    public class AttachedCommandTests
    {
        /// <summary>
        /// Each Execute parameter, null included, is appended to received, so a test reads both how
        /// many runs happened and with what; canExecute is captured once, so passing false gives a
        /// command whose CanExecute answers false on every call.
        /// </summary>
        internal static Command Recorder(List<object> received, bool canExecute = true)
        {
            return new Command(p => received.Add(p), p => canExecute);
        }

        // A page whose Layout lays out its content and raises LayoutChanged, as on a platform.
        internal static ContentPage LaidOutPage()
        {
            // Both the page and its Label get IsPlatformEnabled; under these settings the
            // LayoutChanged test expects a single run from one Layout call.
            var page = new ContentPage { Content = new Label(), IsPlatformEnabled = true };
            page.Content.IsPlatformEnabled = true;
            return page;
        }

        [Fact]
        public void GeometryGroupRunsCommandWhenChildrenChange()
        {
            var group = new GeometryGroup();
            var received = new List<object>();
            group.SetValue(GeometryGroups.InvalidateGeometryRequestedProperty, Recorder(received));

            // Adding one child is the raise.
            group.Children.Add(new RectangleGeometry());

            // new object[] { null } is an array holding one null, so Assert.Equal checks both that
            // the command ran exactly once and that its parameter was null.
            Assert.Equal(new object[] { null }, received);
        }

        [Fact]
        public void OpenGLViewRunsCommandOnDisplay()
        {
            var view = new OpenGLView();
            var received = new List<object>();
            view.SetValue(OpenGLViews.DisplayRequestedProperty, Recorder(received));

            // Display is called directly, with no renderer attached, and the command is still
            // expected to run once.
            view.Display();

            Assert.Equal(new object[] { null }, received);
        }

        [Fact]
        public void PageRunsCommandsOnAppearingDisappearingAndLayoutChanged()
        {
            var page = LaidOutPage();
            var appearing = new List<object>();
            var disappearing = new List<object>();
            var layoutChanged = new List<object>();
            page.SetValue(Pages.AppearingProperty, Recorder(appearing));
            page.SetValue(Pages.DisappearingProperty, Recorder(disappearing));
            page.SetValue(Pages.LayoutChangedProperty, Recorder(layoutChanged));

            // The raises run in page order: appear, lay out at 320 by 480, disappear; each list
            // expects one null, so no raise may run another property's command.
            page.SendAppearing();
            page.Layout(new Rectangle(0, 0, 320, 480));
            page.SendDisappearing();

            Assert.Equal(new object[] { null }, appearing);
            Assert.Equal(new object[] { null }, disappearing);
            Assert.Equal(new object[] { null }, layoutChanged);
        }

        [Fact]
        public void PickerRunsCommandWhenSelectedIndexChanges()
        {
            // Two items make index 1 valid, and moving from the default index of -1 to 1 is one
            // change, so one null is expected.
            var picker = new Picker { ItemsSource = new[] { "a", "b" } };
            var received = new List<object>();
            picker.SetValue(Pickers.SelectedIndexChangedProperty, Recorder(received));

            picker.SelectedIndex = 1;

            Assert.Equal(new object[] { null }, received);
        }

        [Fact]
        public void RadioButtonRunsCommandsWithCheckedValue()
        {
            var button = new RadioButton();
            var plain = new List<object>();
            var values = new List<object>();
            button.SetValue(RadioButtons.CheckedChangedProperty, Recorder(plain));
            button.SetValue(RadioButtons.CheckedChangedNotifyValueProperty, Recorder(values));

            // Two flips give two raises: CheckedChanged gets null both times, while the Notify
            // variant gets the new IsChecked value, true then false, in that order.
            button.IsChecked = true;
            button.IsChecked = false;

            Assert.Equal(new object[] { null, null }, plain);
            Assert.Equal(new object[] { true, false }, values);
        }

        [Fact]
        public void RefreshViewRunsCommandWhenRefreshing()
        {
            var view = new RefreshView();
            var received = new List<object>();
            view.SetValue(RefreshViews.RefreshingProperty, Recorder(received));

            view.IsRefreshing = true;

            Assert.Equal(new object[] { null }, received);
        }

        [Fact]
        public void RowDefinitionRunsCommandWhenHeightChanges()
        {
            var row = new RowDefinition();
            var received = new List<object>();
            row.SetValue(RowDefinitions.SizeChangedProperty, Recorder(received));

            // The absolute height of 50 differs from the default star height, so this is one
            // change.
            row.Height = new GridLength(50);

            Assert.Equal(new object[] { null }, received);
        }

        [Fact]
        public void ScrollViewRunsCommandsWithScrollPositionAndRequest()
        {
            // IsPlatformEnabled is set for the ScrollToAsync request; the SetScrolledPosition
            // cases in CommandRuleTests run without it.
            var view = new ScrollView { IsPlatformEnabled = true };
            var scrolled = new List<object>();
            var scrollX = new List<object>();
            var scrollY = new List<object>();
            var requested = new List<object>();
            var requestedX = new List<object>();
            var requestedY = new List<object>();
            var animate = new List<object>();
            view.SetValue(ScrollViews.ScrolledProperty, Recorder(scrolled));
            view.SetValue(ScrollViews.ScrolledNotifyScrollXProperty, Recorder(scrollX));
            view.SetValue(ScrollViews.ScrolledNotifyScrollYProperty, Recorder(scrollY));
            view.SetValue(ScrollViews.ScrollToRequestedProperty, Recorder(requested));
            view.SetValue(ScrollViews.ScrollToRequestedNotifyScrollXProperty, Recorder(requestedX));
            view.SetValue(ScrollViews.ScrollToRequestedNotifyScrollYProperty, Recorder(requestedY));
            view.SetValue(ScrollViews.ScrollToRequestedNotifyShouldAnimateProperty, Recorder(animate));

            ((IScrollViewController)view).SetScrolledPosition(0, 120);
            // The returned task is discarded because only the commands run when the request is
            // made are checked: ScrollX 5, ScrollY 6 and ShouldAnimate true, taken from the
            // arguments (5, 6, true).
            _ = view.ScrollToAsync(5, 6, true);

            Assert.Equal(new object[] { null }, scrolled);
            // The positions are written as 0.0 and 120.0 because a boxed int 0 does not equal a
            // boxed double 0.0, so an int literal would fail the comparison.
            Assert.Equal(new object[] { 0.0 }, scrollX);
            Assert.Equal(new object[] { 120.0 }, scrollY);
            Assert.Equal(new object[] { null }, requested);
            Assert.Equal(new object[] { 5.0 }, requestedX);
            Assert.Equal(new object[] { 6.0 }, requestedY);
            Assert.Equal(new object[] { true }, animate);
        }

        [Fact]
        public void SearchBarRunsCommandWhenSearchButtonPressed()
        {
            var bar = new SearchBar();
            var received = new List<object>();
            bar.SetValue(SearchBars.SearchButtonPressedProperty, Recorder(received));

            ((ISearchBarController)bar).OnSearchButtonPressed();

            Assert.Equal(new object[] { null }, received);
        }

        [Fact]
        public void SearchHandlerRunsCommandsOnFocusRequestAndFocusChanges()
        {
            var handler = new SearchHandler();
            var requested = new List<object>();
            var focus = new List<object>();
            var result = new List<object>();
            var focused = new List<object>();
            var unfocused = new List<object>();
            handler.SetValue(SearchHandlers.FocusChangeRequestedProperty, Recorder(requested));
            handler.SetValue(SearchHandlers.FocusChangeRequestedNotifyFocusProperty, Recorder(focus));
            handler.SetValue(SearchHandlers.FocusChangeRequestedNotifyResultProperty, Recorder(result));
            handler.SetValue(SearchHandlers.FocusedProperty, Recorder(focused));
            handler.SetValue(SearchHandlers.UnfocusedProperty, Recorder(unfocused));

            // Focus raises the focus request, whose Notify variants expect Focus true and Result
            // false; SetIsFocused true then false gives Focused and Unfocused one run each.
            handler.Focus();
            handler.SetIsFocused(true);
            handler.SetIsFocused(false);

            Assert.Equal(new object[] { null }, requested);
            Assert.Equal(new object[] { true }, focus);
            Assert.Equal(new object[] { false }, result);
            Assert.Equal(new object[] { null }, focused);
            Assert.Equal(new object[] { null }, unfocused);
        }

        [Fact]
        public void SelectableItemsViewRunsCommandsWithPreviousAndCurrentSelection()
        {
            // The view starts with "a" selected, so setting "b" later has a previous selection to
            // report.
            var view = new CollectionView { SelectionMode = SelectionMode.Single, SelectedItem = "a" };
            var changed = new List<object>();
            var previous = new List<object>();
            var current = new List<object>();
            view.SetValue(SelectableItemsViews.SelectionChangedProperty, Recorder(changed));
            view.SetValue(SelectableItemsViews.SelectionChangedNotifyPreviousSelectionProperty, Recorder(previous));
            view.SetValue(SelectableItemsViews.SelectionChangedNotifyCurrentSelectionProperty, Recorder(current));

            view.SelectedItem = "b";

            Assert.Equal(new object[] { null }, changed);
            // Each selection arrives as a single parameter that is a sequence of one item;
            // Assert.Single checks there was one run, and IsAssignableFrom checks that the
            // parameter is an IEnumerable<object> before its items are compared.
            Assert.Equal(new object[] { "a" }, Assert.IsAssignableFrom<IEnumerable<object>>(Assert.Single(previous)));
            Assert.Equal(new object[] { "b" }, Assert.IsAssignableFrom<IEnumerable<object>>(Assert.Single(current)));
        }
    }
}
