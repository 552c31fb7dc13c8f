/*
 * Defines the key bindings active in Game mode: each key gets a handler through Add, and the
 * handlers act on the running ControllerDemo through its static _self. They exit the game, switch
 * gameMode back to Menu, or shift the background colour that Draw clears to. They take effect only
 * while ControllerDemo.Update is in Game mode, because it updates only the controllers of the
 * current mode's type.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using BravoRa.Engine.Controllers;
#endregion

namespace DWControllerDemo
{
    public class GameController : Controller
    {
		/// <summary>
        /// Initializes the default keyboard controller.
        /// </summary>
        public GameController(int playerNumber) : base(playerNumber)
        {
            // The bindings for the player-number constructor; the PlayerIndex-only constructor
            // below registers none.
            Add(new KeyboardControl(Keys.Escape, Escape, 3000));
            Add(new KeyboardControl(Keys.M, SwitchGameMode, 100));
            Add(new KeyboardControl(Keys.W, MoveForward, 10));
            Add(new KeyboardControl(Keys.A, MoveLeft, 10));
            Add(new KeyboardControl(Keys.D, MoveRight, 10));
            Add(new KeyboardControl(Keys.S, MoveBackward, 10));
            Add(new KeyboardControl(Keys.Up, ChangeColorPos, 100));
            Add(new KeyboardControl(Keys.Down, ChangeColorNeg, 100));
        }

        /// <summary>
        /// Initializes the default gamepad controller.
        /// </summary>
        public GameController(PlayerIndex playerIndex) : base(playerIndex)
        {
        }

        /// <summary>
        /// Initializes a new gamepad variable that accepts player number
        /// and the player index.
        /// </summary>
        public GameController(int player, PlayerIndex playerIndex) : base(player, playerIndex)
        {
            Add(new KeyboardControl(Keys.Escape, Escape, 3000));
            Add(new KeyboardControl(Keys.M, SwitchGameMode, 100));
            // Same keys and handlers as the player-number constructor, except the four movement
            // keys pass 0 as their third argument instead of 10.
            Add(new KeyboardControl(Keys.W, MoveForward, 0));
            Add(new KeyboardControl(Keys.A, MoveLeft, 0));
            Add(new KeyboardControl(Keys.D, MoveRight, 0));
            Add(new KeyboardControl(Keys.S, MoveBackward, 0));
            Add(new KeyboardControl(Keys.Up, ChangeColorPos, 100));
            Add(new KeyboardControl(Keys.Down, ChangeColorNeg, 100));
        }

        void Escape(ControllerBoolEventArgs args)
        {
            ControllerDemo._self.Exit();
        }

        void SwitchGameMode(ControllerBoolEventArgs args)
        {
			// From the next ControllerDemo.Update on, only MenuController instances are updated,
			// so these bindings stop responding until a menu key sets the mode back to Game.
			ControllerDemo._self.gameMode = ControllerDemo.GameMode.Menu;
        }

        void MoveForward(ControllerBoolEventArgs args)
        {
        }
        void MoveBackward(ControllerBoolEventArgs args)
        {
        }
        void MoveLeft(ControllerBoolEventArgs args)
        {
        }
        void MoveRight(ControllerBoolEventArgs args)
        {
        }

        void ChangeColorPos(ControllerBoolEventArgs args)
        {
            // Red goes up by 0.1, green down by 0.1 and blue up by 0.3, with alpha left as it is;
            // Color clamps each channel to 0..1, so CornflowerBlue (about 0.39, 0.58, 0.93)
            // becomes about 0.49, 0.48 and a blue capped at 1.
            Vector4 buffer = ControllerDemo._self.backColor.ToVector4();

            buffer.X += 0.1f;
            buffer.Y -= 0.1f;
            buffer.Z += 0.3f;

            ControllerDemo._self.backColor = new Color(buffer);
        }
        void ChangeColorNeg(ControllerBoolEventArgs args)
        {
            // The reverse shift; once clamping has hit a limit, a Pos press followed by a Neg
            // press no longer returns to the starting colour.
            Vector4 buffer = ControllerDemo._self.backColor.ToVector4();

            buffer.X -= 0.1f;
            buffer.Y += 0.1f;
            buffer.Z -= 0.3f;

            ControllerDemo._self.backColor = new Color(buffer);
        }
    }
}
