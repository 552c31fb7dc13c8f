using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BravoRa.Engine.Controllers
{
    /// <summary>
    /// Class for control of a specific key on the keyboard
    /// </summary>
    public class KeyboardControl
    {
        /// <summary>
        /// Raises click again on every interval while the key is held. There is no release event.
        /// </summary>
        public delegate void OnClickHandler(ControllerBoolEventArgs args);

        private event OnClickHandler click;

        private int KEY_TIMER_MAX_MILLI = 10;
        private Stopwatch controlTimer = new Stopwatch();
        public Keys key = Keys.None;

        /// <summary>
        /// Constructor for KeyboardControl
        /// </summary>
        /// <param name="keyboardkey">The Xna.Keys that the class controls</param>
        /// <param name="onClickHandler">Point of instantiation</param>
        /// <param name="timerValue">The rate which the class attempts to check for input updates</param>
        public KeyboardControl(Keys keyboardkey, OnClickHandler onClickHandler, int timerValue)
        {
            this.key = keyboardkey;
            this.click += new OnClickHandler(onClickHandler);
            this.controlTimer.Start();
            // timerValue replaces the 10 ms default. Since the timer is already running, the first
            // sample can come timerValue ms after construction.
            this.KEY_TIMER_MAX_MILLI = timerValue;
        }

        /// <summary>
        /// Per frame update for KeyboardControl
        /// </summary>
        /// <param name="keyboardState">Passed value from the ControllerManager class</param>
        /// <param name="argObjects">Sent objects to the environment class</param>
        public void Update(KeyboardState keyboardState, ref List<object> argObjects)
        {
            // The test is strict, so with timerValue 10 samples are at least 11 ms apart. Frame
            // timing can stretch the gap further.
            if (this.controlTimer.ElapsedMilliseconds > KEY_TIMER_MAX_MILLI)
            {
                // The timer restarts whether or not the key is down. A key that is down only
                // between two samples is not reported.
                this.controlTimer.Reset();
                this.controlTimer.Start();
                if (keyboardState.IsKeyDown(key))
                {
                    if (this.click != null)
                    {
                        this.click(new ControllerBoolEventArgs(true, ref argObjects));
                    }
                }
            }
        }
    }
}
