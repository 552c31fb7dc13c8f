using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BravoRa.Engine.Controllers
{
    /// <summary>
    /// Module for controlling all instances of the Controller class, and handles initialization
    /// </summary>
    public class ControllerManager
    {
        /// <summary>
        /// Both delegates return a Controller, but the manager ignores the result. Added handlers
        /// receive PlayerCount after the add. Removed handlers receive the list position the
        /// controller held.
        /// </summary>
        public delegate Controller OnControllerAdded(int playerNumber);
        public static event OnControllerAdded onControllerAdded;

        public delegate Controller OnControllerRemoved(int playerNumber);
        public static event OnControllerRemoved onControllerRemoved;

        private List<Controller> controllers;
        private List<Type> controllerTypes;
        private Type controllerTypeCurrent;

        /// <summary>
        /// Goes up by one per Controller created and down by one per removal. With two registered
        /// types, one new gamepad adds 2.
        /// </summary>
        public int PlayerCount;
        /// <summary>
        /// Static so MouseControl can read the window size without a manager reference. Building
        /// another manager overwrites it.
        /// </summary>
        public static Point clientSize;

        /// <summary>
        /// Constructor for the ControllerManager class
        /// </summary>
        /// <param name="screenWidth">Width of the held window (for Mouse control)</param>
        /// <param name="screenHeight">Height of the held window (for Mouse control)</param>
        public ControllerManager(int screenWidth, int screenHeight, List<Type> childControllerTypes)
        {
            clientSize = new Point(screenWidth, screenHeight);
            // Every type must derive from Controller and have public (int), (PlayerIndex) and
            // (int, PlayerIndex) constructors. Otherwise GetConstructor yields null and the Invoke
            // call throws.
            this.controllerTypes = childControllerTypes;

            controllers = new List<Controller>();
            PlayerCount = 0;
        }

        /// <summary>
        /// Per frame monitor of controller inputs and setup
        /// </summary>
        public void Update()
        {
            // Disconnected pads are removed first, so the checks below see only live pads.
            List<PlayerIndex> connectedControllers = ConnectedXBoxControllers();

            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
            {
                // An index already held by a connected gamepad controller is skipped, so one pad
                // never gets a second set of controllers.
                if(!connectedControllers.Contains(i))
                {
                    CheckControllersXBOX(i);
                }

                // Runs for every index, but only acts when the list is empty or when
                // controllers[0] is a gamepad-only controller on this index.
                CheckControllersPC(i);
            }
        }

        /// <summary>
        /// Method for getting a group of Controller objects of a certain derived class
        /// </summary>
        /// <param name="childControllerType">The child derived class</param>
        /// <returns>A List containing all of the Objects of that type</returns>
        public List<Controller> GetControllers(Type childControllerType)
        {
            List<Controller> returnVal = new List<Controller>();
            for(int i = 0; i < controllers.Count; i++)
            {
                // Exact type match: instances of classes derived from childControllerType are not
                // returned.
                if (controllers[i].GetType() == childControllerType)
                {
                    returnVal.Add(controllers[i]);
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Gets the number of connected XBox Controllers, and removes those not connected
        /// </summary>
        /// <returns>A list of the PlayerIndex</returns>
        private List<PlayerIndex> ConnectedXBoxControllers()
        {
            List<PlayerIndex> returnVal = new List<PlayerIndex>();
            for(int i = 0; i < controllers.Count; i++)
            {
                if (controllers[i].playerControllerType != ControllerType.PC_ONLY)
                {
                    // PC_ONLY controllers are never removed here, since they have no pad to lose.
                    if (!GamePad.GetState(controllers[i].playerIndex).IsConnected)
                    {
                        controllers.RemoveAt(i);
                        PlayerCount--;
                        if (onControllerRemoved != null)
                        {
                            onControllerRemoved(i);
                        }
                        // RemoveAt shifts the next controller into slot i. Stepping back keeps it
                        // from being skipped.
                        i--;
                    }
                    else
                    {
                        returnVal.Add(controllers[i].playerIndex);
                    }
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Adds controllers of varied types based on connected types (PC-based)
        /// </summary>
        /// <param name="i">The PlayerIndex being evaluated (muddling either cases in XBOX or PC derived classes)</param>
        private void CheckControllersPC(PlayerIndex i)
        {
            // With no players and an empty list, one PC-only controller of each registered type is
            // created as player 1.
            if(PlayerCount == 0)
            {
                if (controllers.Count == 0)
                {
                    for (int k = 0; k < controllerTypes.Count; k++)
                    {
                        ConstructorInfo ctor = controllerTypes[k].GetConstructor(new[] { typeof(int) });
                        object returnObj = ctor.Invoke(new object[] { 1 });

                        // Objects that are not a Controller are dropped and not counted, but
                        // onControllerAdded still fires for that type.
                        if (returnObj is Controller)
                        {
                            controllers.Add(returnObj as Controller);
                            PlayerCount++;
                        }

                        if (onControllerAdded != null)
                        {
                            onControllerAdded(PlayerCount);
                        }
                    }
                    
                }
            }
            else if(PlayerCount >= 1 
                && controllers[0].playerControllerType == ControllerType.XBOX_ONLY
                && controllers[0].playerIndex == i)
            {
                // When the first controller is gamepad-only on this index, a combined PC and
                // gamepad controller for player 1 is built for each type. No onControllerAdded is
                // raised on this path.
                for (int k = 0; k < controllerTypes.Count; k++)
                {                   
                    ConstructorInfo ctor = controllerTypes[k].GetConstructor(new[] { typeof(int), typeof(PlayerIndex) });
                    object returnObj = ctor.Invoke(new object[] { 1, i });
                    if (returnObj is Controller) 
                    {
                        // After the insert, controllers[0] is PC_AND_XBOX, so this branch does not
                        // run again for the same index.
                        controllers.Insert(0, returnObj as Controller);
                        PlayerCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Adds controllers of varied types based on connected types (Xbox-based)
        /// </summary>
        /// <param name="i">The PlayerIndex being evaluated (muddling either cases in XBOX or PC derived classes)</param>
        private void CheckControllersXBOX(PlayerIndex i)
        {
            // Each connected pad not yet tracked gets one controller per registered type, numbered
            // from its PlayerIndex.
            GamePadState currentState = GamePad.GetState(i);

            if (currentState.IsConnected)
            {
                for (int k = 0; k < controllerTypes.Count; k++)
                {
                    ConstructorInfo ctor = controllerTypes[k].GetConstructor(new[] { typeof(PlayerIndex) });
                    object returnObj = ctor.Invoke(new object[] { i });
                    if (returnObj is Controller)
                    {
                        controllers.Add(returnObj as Controller);
                        PlayerCount++;
                    }

                    if (onControllerAdded != null)
                    {
                        onControllerAdded(PlayerCount);
                    }
                }
            }
        }

    }
}
