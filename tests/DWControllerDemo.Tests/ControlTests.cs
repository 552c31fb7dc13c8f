/*
 * Drives three of the library's controls directly, without a running game, by building keyboard
 * and gamepad states and calling Update as a game loop would. Each test counts or records what the
 * control's callback receives and checks it against elapsed time or against the input values. The
 * tests sleep between updates because the controls are built with a firing interval in
 * milliseconds.
 */
using System.Collections.Generic;
using System.Threading;
using BravoRa.Engine.Controllers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace DWControllerDemo.Tests
{
    /// <summary>
    /// The library's controls, called as a game calls them, with input states that the test builds.
    /// </summary>
    public class ControlTests
    {
        /// <summary>
        /// Passed by ref to every Update call; the tests never read it.
        /// </summary>
        List<object> args = new List<object>();

        [Fact]
        public void KeyboardControlFiresWhileItsKeyIsDownOncePerInterval()
        {
            int fired = 0;
            KeyboardControl control = new KeyboardControl(Keys.A, a => fired++, 200);
            KeyboardState down = new KeyboardState(Keys.A);

            // The first update comes before the 200 ms interval has passed, so the control is
            // expected not to fire yet.
            control.Update(down, ref args);
            Assert.Equal(0, fired);
            Thread.Sleep(210);
            control.Update(down, ref args);
            Assert.Equal(1, fired);
            // An immediate second update with the key still down must not fire again within the
            // same interval.
            control.Update(down, ref args);
            Assert.Equal(1, fired);
            Thread.Sleep(210);
            // Only B is down here, so A's control must not fire even though the interval has
            // passed.
            control.Update(new KeyboardState(Keys.B), ref args);
            Assert.Equal(1, fired);
            Thread.Sleep(210);
            control.Update(down, ref args);
            Assert.Equal(2, fired);
        }

        [Fact]
        public void XboxDigitalControlFiresWhileItsButtonIsDown()
        {
            int fired = 0;
            XboxDigitalControl control = new XboxDigitalControl(Buttons.A, a => fired++, 0);

            // With an interval of 0, the short sleep still lets a little time pass before each
            // update.
            Thread.Sleep(2);
            control.Update(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.B), ref args);
            Assert.Equal(0, fired);
            Thread.Sleep(2);
            control.Update(new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, Buttons.A), ref args);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void XboxAnalogControlGivesEachStickSquaredWithItsSignAndEachTrigger()
        {
            Vector2 left = Vector2.Zero, right = Vector2.Zero;
            float leftTrigger = 0, rightTrigger = 0;
            XboxAnalogControl[] controls =
            {
                new XboxAnalogControl(XboxAnalogControlType.LEFT_STICK, (ControllerVec2EventArgs a) => left = a.value, 0),
                new XboxAnalogControl(XboxAnalogControlType.RIGHT_STICK, (ControllerVec2EventArgs a) => right = a.value, 0),
                new XboxAnalogControl(XboxAnalogControlType.LEFT_TRIGGER, (ControllerFloatEventArgs a) => leftTrigger = a.value, 0),
                new XboxAnalogControl(XboxAnalogControlType.RIGHT_TRIGGER, (ControllerFloatEventArgs a) => rightTrigger = a.value, 0),
            };
            // The expected stick values are each axis squared, sign kept, times 0.03; for example
            // 0.5 gives 0.25, then 0.0075, and -0.4 gives -0.0048. Triggers pass through
            // unchanged.
            GamePadState state = new GamePadState(new Vector2(0.5f, -0.4f), new Vector2(-0.2f, 0.6f), 0.25f, 0.75f, new Buttons[0]);

            Thread.Sleep(2);
            foreach (XboxAnalogControl control in controls)
                control.Update(state, ref args);

            Assert.Equal(0.0075f, left.X, 5);
            Assert.Equal(-0.0048f, left.Y, 5);
            Assert.Equal(-0.0012f, right.X, 5);
            Assert.Equal(0.0108f, right.Y, 5);
            Assert.Equal(0.25f, leftTrigger);
            Assert.Equal(0.75f, rightTrigger);
        }
    }
}
