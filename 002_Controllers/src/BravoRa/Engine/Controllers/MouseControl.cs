/*
 * Turns polled mouse state into throttled events. Each MouseControl watches one ControlType and,
 * at most once per timer interval, raises a click, motion or scroll event to the single handler
 * given to its constructor. Controller.Update supplies a freshly polled MouseState and the shared
 * argObjects list, while the window size is read from the static ControllerManager.clientSize. In
 * motion mode the cursor is moved back to the window centre each time an event fires, so every
 * reading is an offset from the centre rather than an absolute position.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BravoRa.Engine.Controllers
{
    /// <summary>
    /// Only this value picks the branch in Update; it is not tied to the constructor used. For
    /// example, a click handler paired with Motion leaves the motion event null, so nothing ever
    /// fires.
    /// </summary>
    public enum ControlType : byte
    {
        Motion,
        RightButton,
        LeftButton,
        MiddleButton,
        ScrollWheel
    }

    /// <summary>
    /// Class for control input from Mouse objects
    /// </summary>
    public class MouseControl
    {
        public delegate void OnClickHandler(ControllerBoolEventArgs args);
        public delegate void OnMotionHandler(ControllerVec2EventArgs args);
        public delegate void OnScrollHandler(ControllerIntEventArgs args);

        private event OnClickHandler click;
        private event OnMotionHandler motion;
        private event OnScrollHandler scroll;
        public ControlType controlType;

        /// <summary>
        /// Throttle interval in milliseconds. Update acts only once strictly more than this has
        /// elapsed since the last reset.
        /// </summary>
        private int KEY_TIMER_MAX_MILLI = 10;
        private Stopwatch controlTimer = new Stopwatch();

        /// <summary>
        /// Converts a pixel offset from the centre into a rotation amount; for example, 100 px
        /// gives 0.5.
        /// </summary>
        const float MOUSE_ROTATION_SCALE = 0.005f;
        private int lastMouseWheelPos = 0;
        private float lastMouseX;
        private float lastMouseY;
        private int windowHeight;
        private int windowWidth;


        /// <summary>
        /// Constructor for MouseControl
        /// </summary>
        /// <param name="type">The type of input the Mouse object provides (ie. LeftButton,RightButton, etc.)</param>
        /// <param name="onClickHandler">Point of invocation</param>
        /// <param name="timerValue">The rate which the class attempts to check for updates in the input</param>
        public MouseControl(ControlType type, OnClickHandler onClickHandler, int timerValue)
        {
            controlType = type;
            this.click += new OnClickHandler(onClickHandler);
            this.controlTimer.Start();
            this.KEY_TIMER_MAX_MILLI = timerValue;
        }

        /// <summary>
        /// Constructor for MouseControl
        /// </summary>
        /// <param name="type">The type of input the Mouse object provides (ie. Motion)</param>
        /// <param name="onMotionHandler">Point of invocation</param>
        /// <param name="timerValue">The rate which the class attempts to check for updates in the input</param>
        public MouseControl(ControlType type, OnMotionHandler onMotionHandler, int timerValue)
        {
            controlType = type;
            this.motion += new OnMotionHandler(onMotionHandler);
            this.controlTimer.Start();
            this.KEY_TIMER_MAX_MILLI = timerValue;
            this.lastMouseX = Mouse.GetState().X;
            this.lastMouseY = Mouse.GetState().Y;

        }

        /// <summary>
        /// Constructor for MouseControl
        /// </summary>
        /// <param name="type">The type of input the Mouse object provides (ie. Motion)</param>
        /// <param name="onScrollHandler">Point of invocation</param>
        /// <param name="timerValue">The rate which the class attempts to check for updates in the input</param>
        public MouseControl(ControlType type, OnScrollHandler onScrollHandler, int timerValue)
        {
            controlType = type;
            this.scroll += new OnScrollHandler(onScrollHandler);
            this.controlTimer.Start();
            this.KEY_TIMER_MAX_MILLI = timerValue;
            // Seeding with the current wheel value stops the first Update from reporting the
            // wheel's accumulated total as a scroll.
            this.lastMouseWheelPos = Mouse.GetState().ScrollWheelValue;
        }


        /// <summary>
        /// Per frame update of the class
        /// </summary>
        /// <param name="mouseState">Passed value from the ControllerManager class</param>
        /// <param name="argObjects">Passes values to the environment class</param>
        public void Update(MouseState mouseState, ref List<object> argObjects)
        {
            if (controlTimer.ElapsedMilliseconds > KEY_TIMER_MAX_MILLI)
            {
                controlTimer.Reset();
                controlTimer.Start();

                // These are read on every tick, so a new clientSize takes effect on the next
                // check.
                windowWidth = ControllerManager.clientSize.X;
                windowHeight = ControllerManager.clientSize.Y;

                switch (controlType)
                {
                    case ControlType.Motion:
                        // Acts only when the cursor is strictly inside the window and off its
                        // outermost pixel row and column. For an 800-wide window, X must be
                        // between 1 and 798. At an edge, no event fires and the cursor is not
                        // recentred.
                        if (mouseState.X > 0 && mouseState.X < windowWidth - 1 && mouseState.Y > 0 && mouseState.Y < windowHeight - 1)
                        {
                            // Offsets from the centre use integer division. With an 800x600 window
                            // and the cursor at (500, 250), dx is 100 and dy is -50, giving a
                            // rotation of (0.5, 0.25). Y is negated so that moving the cursor up
                            // yields a positive value.
                            float dx = mouseState.X - (windowWidth / 2);
                            float dy = mouseState.Y - (windowHeight / 2);
                            Vector2 rotation = new Vector2(MOUSE_ROTATION_SCALE * dx, -MOUSE_ROTATION_SCALE * dy);
                            ControllerVec2EventArgs args = new ControllerVec2EventArgs(rotation, ref argObjects);

                            // Recentring before the handler runs means the next tick measures only
                            // new movement; without it, each tick would re-report the whole
                            // distance from the centre.
                            Mouse.SetPosition(windowWidth / 2, windowHeight / 2);
                            if (motion != null)
                            {
                                motion(args);
                            }

                        }
                        break;
                    case ControlType.LeftButton:
                        // This fires on every tick while the button is held, not only on the
                        // initial press, so holding a button repeats the event at the timer rate.
                        // The right and middle branches behave the same way.
                        if (mouseState.LeftButton == ButtonState.Pressed)
                        {
                            this.controlTimer.Reset();
                            this.controlTimer.Start();
                            if (click != null)
                            {
                                click(new ControllerBoolEventArgs(true, ref argObjects));
                            }
                        }
                        break;
                    case ControlType.RightButton:
                        if (mouseState.RightButton == ButtonState.Pressed)
                        {
                            this.controlTimer.Reset();
                            this.controlTimer.Start();
                            if (click != null)
                            {
                                click(new ControllerBoolEventArgs(true, ref argObjects));
                            }
                        }
                        break;
                    case ControlType.MiddleButton:
                        if (mouseState.MiddleButton == ButtonState.Pressed)
                        {
                            this.controlTimer.Reset();
                            this.controlTimer.Start();
                            if (click != null)
                            {
                                click(new ControllerBoolEventArgs(true, ref argObjects));
                            }
                        }
                        break;
                    case ControlType.ScrollWheel:
                        // Only the direction of the wheel change is reported. Going from 0 to 240
                        // gives +1 and from 240 to 120 gives -1, and any number of notches turned
                        // between ticks collapse into a single event.
                        if (mouseState.ScrollWheelValue != lastMouseWheelPos)
                        {
                            this.controlTimer.Reset();
                            this.controlTimer.Start();
                            int dWheel;
                            if (mouseState.ScrollWheelValue > lastMouseWheelPos)
                            {
                                dWheel = 1;
                            }
                            else
                            {
                                dWheel = -1;
                            }
                            // Storing the new value makes the next tick compare against this
                            // position instead of reporting the same change again.
                            lastMouseWheelPos = mouseState.ScrollWheelValue;

                            if (scroll != null)
                            {
                                scroll(new ControllerIntEventArgs(dWheel, ref argObjects));
                            }
                        }
                        break;
                }
            }
        }
    }
}
