/*
 * Checks that pan and pinch commands run only for the recognizer that raised the update, and that
 * they receive values from the update arguments. Both tests send a started update and then one
 * running update through the controller interfaces, and expect one command run for each of the two
 * updates.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.BehaviorsPack;
using Xunit;
using static Xamarin.Forms.BehaviorsPack.Tests.AttachedCommandTests;

namespace Xamarin.Forms.BehaviorsPack.Tests
{
    // Xamarin.Forms raises PanUpdated and PinchUpdated with the view as the sender, as a renderer
    // does through IPanGestureController and IPinchGestureController.
    public class GestureRecognizerTests
    {
        [Fact]
        public void PanRunsOnlyTheRaisingRecognizersCommandsWithUpdateValues()
        {
            var pan = new PanGestureRecognizer();
            var other = new PanGestureRecognizer();
            // Both recognizers sit on the same view, and both updates name that view as sender,
            // yet only pan's commands may run.
            var box = new BoxView { GestureRecognizers = { pan, other } };
            var plain = new List<object>();
            var ids = new List<object>();
            var totalX = new List<object>();
            var totalY = new List<object>();
            var otherReceived = new List<object>();
            pan.SetValue(PanGestureRecognizers.PanUpdatedProperty, Recorder(plain));
            pan.SetValue(PanGestureRecognizers.PanUpdatedNotifyGestureIdProperty, Recorder(ids));
            pan.SetValue(PanGestureRecognizers.PanUpdatedNotifyTotalXProperty, Recorder(totalX));
            pan.SetValue(PanGestureRecognizers.PanUpdatedNotifyTotalYProperty, Recorder(totalY));
            other.SetValue(PanGestureRecognizers.PanUpdatedProperty, Recorder(otherReceived));

            ((IPanGestureController)pan).SendPanStarted(box, 7);
            ((IPanGestureController)pan).SendPan(box, 3, 4, 7);

            // The started update counts as a run with totals of 0, then SendPan reports 3 and 4;
            // the id 7 from both calls arrives as an int, so it is compared as 7, not 7.0.
            Assert.Equal(new object[] { null, null }, plain);
            Assert.Equal(new object[] { 7, 7 }, ids);
            Assert.Equal(new object[] { 0.0, 3.0 }, totalX);
            Assert.Equal(new object[] { 0.0, 4.0 }, totalY);
            Assert.Empty(otherReceived);
        }

        [Fact]
        public void PinchRunsRecognizersCommandsWithScale()
        {
            var pinch = new PinchGestureRecognizer();
            var box = new BoxView { GestureRecognizers = { pinch } };
            var plain = new List<object>();
            var scales = new List<object>();
            pinch.SetValue(PinchGestureRecognizers.PinchUpdatedProperty, Recorder(plain));
            pinch.SetValue(PinchGestureRecognizers.PinchUpdatedNotifyScaleProperty, Recorder(scales));

            ((IPinchGestureController)pinch).SendPinchStarted(box, new Point(0.5, 0.5));
            ((IPinchGestureController)pinch).SendPinch(box, 1.5, new Point(0.5, 0.5));

            Assert.Equal(new object[] { null, null }, plain);
            // SendPinchStarted reports scale 1.0 before SendPinch reports 1.5.
            Assert.Equal(new object[] { 1.0, 1.5 }, scales);
        }
    }
}
