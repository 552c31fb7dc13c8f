using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BravoRa.Engine.Controllers
{
    /// <summary>
    /// List of Xbox Controller Analog Sticks and Triggers
    /// </summary>
    public enum XboxAnalogControlType
    {
        /// <summary>
        /// Values are explicit from zero so the enum order stays fixed.
        /// </summary>
        RIGHT_STICK = 0,
        LEFT_STICK,
        RIGHT_TRIGGER,
        LEFT_TRIGGER
    }

    /// <summary>
    /// Class for control of an Xbox Controller Analog Stick or Trigger. Includes an event handler system
    /// for analog control responses
    /// </summary>
    public class XboxAnalogControl
    {
        /// <summary>
        /// Sticks send a Vector2 and triggers a float. Each control holds one handler kind, chosen
        /// by its constructor.
        /// </summary>
        public delegate void OnStickHandler(ControllerVec2EventArgs args);
        public delegate void OnTriggerHandler(ControllerFloatEventArgs args);

        private event OnStickHandler stick;
        private event OnTriggerHandler trigger;
        public XboxAnalogControlType controlType;

        /// <summary>
        /// At full deflection a stick axis gives 0.03 per sample.
        /// </summary>
        const float GAMEPAD_ROTATION_SCALE_Y = 0.03f;
        const float GAMEPAD_ROTATION_SCALE_X = 0.03f;
        /// <summary>
        /// Default of 100 ms between samples, replaced by timerValue in both constructors.
        /// </summary>
        private int KEY_TIMER_MAX_MILLI = 100;

        private Stopwatch controlTimer = new Stopwatch();

        /// <summary>
        /// Constructor for XboxAnalogControl
        /// </summary>
        /// <param name="type">Correct right/left stick</param>
        /// <param name="onStickHandler">Point of instantiation</param>
        /// <param name="timerValue">The rate which the class checks for input changes</param>
        public XboxAnalogControl(XboxAnalogControlType type, OnStickHandler onStickHandler, int timerValue)
        {
            controlType = type;
            this.controlTimer.Start();
            this.KEY_TIMER_MAX_MILLI = timerValue;
            this.stick += new OnStickHandler(onStickHandler);
        }

        /// <summary>
        /// Constructor for XboxAnalogControl
        /// </summary>
        /// <param name="type">XInput Trigger</param>
        /// <param name="onTriggerHandler">Point of invokation</param>
        /// <param name="timerValue">The rate which the class checks for input changes</param>
        public XboxAnalogControl(XboxAnalogControlType type, OnTriggerHandler onTriggerHandler, int timerValue)
        {
            controlType = type;
            this.controlTimer.Start();
            this.KEY_TIMER_MAX_MILLI = timerValue;
            this.trigger += new OnTriggerHandler(onTriggerHandler);
        }

        /// <summary>
        /// Per frame update
        /// </summary>
        /// <param name="gamePadState">Passed value from the ControllerManager class</param>
        /// <param name="argObjects">Passes objects to the environment class</param>
        public void Update(GamePadState gamePadState, ref List<object> argObjects)
        {
            // Analog values are sent on every interval whether or not they changed, so handlers
            // also see resting positions.
            if (this.controlTimer.ElapsedMilliseconds > KEY_TIMER_MAX_MILLI)
            {
                this.controlTimer.Reset();
                this.controlTimer.Start();
                // A control fires only when its type matches its handler kind. For example, a
                // trigger type built with a stick handler raises nothing.
                switch(controlType) {
                    case (XboxAnalogControlType.LEFT_STICK):
                        if (this.stick != null)
                        {
                            // X divided by its absolute value is the axis sign, +1 or -1. It
                            // restores the direction lost by squaring below.
                            int quadX = (int)(gamePadState.ThumbSticks.Left.X / Math.Abs(gamePadState.ThumbSticks.Left.X));
                            int quadY = (int)(gamePadState.ThumbSticks.Left.Y / Math.Abs(gamePadState.ThumbSticks.Left.Y));
                            // Squaring gives finer control near the centre: X 0.5 gives 0.03 *
                            // 0.25 = 0.0075, while X 1.0 gives 0.03.
                            Vector2 rotation = new Vector2(GAMEPAD_ROTATION_SCALE_X * (gamePadState.ThumbSticks.Left.X * gamePadState.ThumbSticks.Left.X) * quadX,
                            GAMEPAD_ROTATION_SCALE_Y * (gamePadState.ThumbSticks.Left.Y * gamePadState.ThumbSticks.Left.Y) * quadY);
                            this.stick(new ControllerVec2EventArgs(rotation, ref argObjects));
                        }
                        break;
                    case (XboxAnalogControlType.RIGHT_STICK):
                        if (this.stick != null)
                        {
                            int quadX = (int)(gamePadState.ThumbSticks.Right.X / Math.Abs(gamePadState.ThumbSticks.Right.X));
                            int quadY = (int)(gamePadState.ThumbSticks.Right.Y / Math.Abs(gamePadState.ThumbSticks.Right.Y));
                            Vector2 rotation = new Vector2(GAMEPAD_ROTATION_SCALE_X * (gamePadState.ThumbSticks.Right.X * gamePadState.ThumbSticks.Right.X) * quadX,
                                GAMEPAD_ROTATION_SCALE_Y * (gamePadState.ThumbSticks.Right.Y * gamePadState.ThumbSticks.Right.Y) * quadY);
                            this.stick(new ControllerVec2EventArgs(rotation, ref argObjects));
                        }
                        break;
                    case (XboxAnalogControlType.LEFT_TRIGGER):
                        if (this.trigger != null)
                        {
                            // Trigger values are passed as read, with no scaling.
                            this.trigger(new ControllerFloatEventArgs(gamePadState.Triggers.Left, ref argObjects));
                        }
                        break;
                    case (XboxAnalogControlType.RIGHT_TRIGGER):
                        if (this.trigger != null)
                        {
                            this.trigger(new ControllerFloatEventArgs(gamePadState.Triggers.Right, ref argObjects));
                        }
                        break;
                }
            }
        }

    }
}
