using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BravoRa.Engine.Controllers
{
    /// <summary>
    /// Class for control of an XBox Controller button
    /// </summary>
    public class XboxDigitalControl
    {
        /// <summary>
        /// Raises click again on every interval while the button is held. There is no release
        /// event.
        /// </summary>
        public delegate void OnClickHandler(ControllerBoolEventArgs args);

        private event OnClickHandler click;


        private Buttons button;

        /// <summary>
        /// Default of 100 ms between samples, replaced by timerValue in the constructor.
        /// </summary>
        private int KEY_TIMER_MAX_MILLI = 100;
        private Stopwatch controlTimer = new Stopwatch();


        /// <summary>
        /// Constructor for XboxDigitalControl
        /// </summary>
        /// <param name="xboxbutton">XInput.Buttons that the class is in charge of</param>
        /// <param name="onClickHandler">Point of invokation</param>
        /// <param name="timerValue">The rate which the class attempts to check for input updates</param>
        public XboxDigitalControl(Buttons xboxbutton, OnClickHandler onClickHandler, int timerValue)
        {
            this.button = xboxbutton;
            this.click += new OnClickHandler(onClickHandler);
            this.controlTimer.Start();
            this.KEY_TIMER_MAX_MILLI = timerValue;
        }

        /// <summary>
        /// Per frame update for class
        /// </summary>
        /// <param name="gamePadState">Passed value from the ControllerManager class</param>
        /// <param name="argObjects">Passed arguments to the environment class</param>
        public void Update(GamePadState gamePadState, ref List<object> argObjects)
        {
            if (controlTimer.ElapsedMilliseconds > KEY_TIMER_MAX_MILLI)
            {
                // The timer restarts even when the button is up, so the button is sampled on a
                // fixed cadence rather than at the moment it is pressed.
                controlTimer.Reset();
                controlTimer.Start();
                // gamePadState is the pad read by Controller.Update for that controller's
                // playerIndex, so the button belongs to that player's pad.
                if (gamePadState.IsButtonDown(button))
                {
                    if (click != null)
                    {
                        click(new ControllerBoolEventArgs(true, ref argObjects));
                    }
                }
            }
        }

    }
}
