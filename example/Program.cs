/*
 * Wires a page's controls to a view model through attached command properties, then plays the host
 * so each bound command prints what it receives. Main binds each attached property by path to a
 * ViewModel command, sets the page's BindingContext last, and then raises Appearing, a scroll, a
 * search press, a check and a pan in turn. The raises come after the BindingContext is set, so the
 * bindings have a source by the time the events fire.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;

// A page's view model: each command prints the parameter it received.
class ViewModel
{
    /// <summary>
    /// Every command writes its label and its parameter, with a null parameter shown as "null"; for
    /// example, Appearing prints "Appearing: null".
    /// </summary>
    static ICommand Print(string name) => new Command(p => Console.WriteLine($"{name}: {p ?? "null"}"));

    public ICommand Appearing { get; } = Print("Appearing");
    public ICommand Scrolled { get; } = Print("Scrolled ScrollY");
    public ICommand Search { get; } = Print("SearchButtonPressed");
    public ICommand Checked { get; } = Print("CheckedChanged value");
    public ICommand Pan { get; } = Print("PanUpdated TotalX");
}

static class Program
{
    static void Main()
    {
        // The controls with their attached commands bound, as a page's XAML would set them.
        var scrollView = new ScrollView();
        scrollView.SetBinding(ScrollViews.ScrolledNotifyScrollYProperty, nameof(ViewModel.Scrolled));
        var searchBar = new SearchBar();
        searchBar.SetBinding(SearchBars.SearchButtonPressedProperty, nameof(ViewModel.Search));
        var radioButton = new RadioButton();
        radioButton.SetBinding(RadioButtons.CheckedChangedNotifyValueProperty, nameof(ViewModel.Checked));
        var pan = new PanGestureRecognizer();
        pan.SetBinding(PanGestureRecognizers.PanUpdatedNotifyTotalXProperty, nameof(ViewModel.Pan));
        var box = new BoxView();
        box.GestureRecognizers.Add(pan);
        var page = new ContentPage { Content = new StackLayout { Children = { scrollView, searchBar, radioButton, box } } };
        page.SetBinding(Pages.AppearingProperty, nameof(ViewModel.Appearing));
        page.BindingContext = new ViewModel();

        // The host's part, as the platform renderers play it.
        page.SendAppearing();
        ((IScrollViewController)scrollView).SetScrolledPosition(0, 120);
        ((ISearchBarController)searchBar).OnSearchButtonPressed();
        // A RadioButton starts unchecked, so this change raises CheckedChanged and the bound
        // command prints "CheckedChanged value: True".
        radioButton.IsChecked = true;
        ((IPanGestureController)pan).SendPanStarted(box, 1);
        ((IPanGestureController)pan).SendPan(box, 30, 0, 1);
    }
}
