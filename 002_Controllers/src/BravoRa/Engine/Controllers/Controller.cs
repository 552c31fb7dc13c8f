using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace BravoRa.Engine.Controllers
{
    /// <summary>
    /// Tells ControllerManager which devices a Controller uses. Only controllers other than PC_ONLY
    /// are checked for gamepad disconnection.
    /// </summary>
    public enum ControllerType : byte
    {
        PC_ONLY = 0,
        XBOX_ONLY,
        PC_AND_XBOX,
        NONE
    }

    /// <summary>
    /// Groups the keyboard, mouse and gamepad controls of one player and polls them together once
    /// per frame.
    /// </summary>
    public class Controller
    {
        public PlayerIndex playerIndex
        {
            get
            {
                return this._playerIndex;
            }
            set
            {
                this._playerIndex = value;
            }
        }
        private PlayerIndex _playerIndex;

        public int playerNumber
        {
            get
            {
                return this._playerNumber;
            }
            set
            {
                this._playerNumber = value;
            }
        }
        private int _playerNumber;
        public ControllerType playerControllerType = ControllerType.NONE;

        private List<KeyboardControl> keyboardControls = new List<KeyboardControl>();
        private List<XboxAnalogControl> xboxAnalogControls = new List<XboxAnalogControl>();
        private List<XboxDigitalControl> xboxDigitalControls = new List<XboxDigitalControl>();
        private List<MouseControl> mouseControls = new List<MouseControl>();

        /// <summary>
        /// These states are static, so every Controller shares the latest snapshot. A constructor
        /// resets only the states of its own device kinds, and Update overwrites all three.
        /// </summary>
        public static KeyboardState keyboardState;
        public static GamePadState gamePadState;
        public static MouseState mouseState;

        /// <summary>
        /// Constructor for Controller, for PC-based controller sets
        /// </summary>
        /// <param name="player">The player number (1..n)</param>
        public Controller(int player)
        {
            playerNumber = player;
            // Player numbers start at 1 and PlayerIndex at zero, so player 1 maps to
            // PlayerIndex.One. Only players 1..4 land on a named PlayerIndex.
            this.playerIndex = (PlayerIndex)(player - 1);

            mouseState = new MouseState();
            keyboardState = new KeyboardState();

            this.playerControllerType = ControllerType.PC_ONLY;
        }

        /// <summary>
        /// Constructor for Controller, for XBOX style controllers only
        /// </summary>
        /// <param name="pIndex">Player Number (1..n)</param>
        public Controller(PlayerIndex pIndex)
        {
            // This is the inverse mapping, so PlayerIndex.Two gives player 2.
            this.playerNumber = (int)pIndex + 1;
            this.playerIndex = pIndex;

            gamePadState = new GamePadState();

            this.playerControllerType = ControllerType.XBOX_ONLY;
        }

        /// <summary>
        /// Constructor for Controller, for PC or Xbox controller sets
        /// </summary>
        /// <param name="player">Player number (1..n)</param>
        /// <param name="pIndex">Player index (PLayer.One ... Player.Four)</param>
        public Controller(int player, PlayerIndex pIndex)
        {
            // Player number and index are taken as given and are not checked against each other.
            playerNumber = player;
            this.playerIndex = pIndex;

            keyboardState = new KeyboardState();
            gamePadState = new GamePadState();
            mouseState = new MouseState();

            this.playerControllerType = ControllerType.PC_AND_XBOX;
        }

        /// <summary>
        /// Adds a KeyboardControl to the Controller class
        /// </summary>
        /// <param name="control"></param>
        public void Add(KeyboardControl control)
        {
            keyboardControls.Add(control);
        }

        /// <summary>
        /// Adds an XboxAnalogControl to the Controller class
        /// </summary>
        /// <param name="control"></param>
        public void Add(XboxAnalogControl control)
        {
            xboxAnalogControls.Add(control);
        }

        /// <summary>
        /// Adds an XboxDigitalControl to the Controller class
        /// </summary>
        /// <param name="control"></param>
        public void Add(XboxDigitalControl control)
        {
            xboxDigitalControls.Add(control);
        }

        /// <summary>
        /// Adds a MouseControl to the Controller class
        /// </summary>
        /// <param name="control"></param>
        public void Add(MouseControl control)
        {
            mouseControls.Add(control);
        }

        /// <summary>
        /// Per frame update for the Controller class
        /// </summary>
        /// <param name="argObjects">Pointer to arguments passed to the Controller</param>
        public void Update(ref List<object> argObjects)
        {
            // All three devices are read every frame whatever playerControllerType is. A PC_ONLY
            // controller therefore still queries the gamepad at its playerIndex.
            gamePadState = GamePad.GetState(playerIndex);
            keyboardState = Keyboard.GetState();
            mouseState = Mouse.GetState();

            // Controls run in a fixed order: keyboard, mouse, analog, then digital. Handlers that
            // change the shared argObjects list see each other's changes in that order.
            for (int i = 0; i < keyboardControls.Count; i++)
            {
                keyboardControls[i].Update(keyboardState, ref argObjects);
            }
            for (int i = 0; i < mouseControls.Count; i++)
            {
                mouseControls[i].Update(mouseState, ref argObjects);
            }
            for (int i = 0; i < xboxAnalogControls.Count; i++)
            {
                xboxAnalogControls[i].Update(gamePadState, ref argObjects);
            }
            for (int i = 0; i < xboxDigitalControls.Count; i++)
            {
                xboxDigitalControls[i].Update(gamePadState, ref argObjects);
            }
        }
    }
}
