/*
 * Defines the key bindings active in Menu mode. Escape exits the game, and a mode key sets
 * gameMode to Game so that the next Update runs the GameController instances instead. Up and Down
 * set the background colour that Draw clears to.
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
    public class MenuController : Controller
    {
		/// <summary>
        /// Initializes the default keyboard controller.
        /// </summary>
        public MenuController(int playerNumber) : base(playerNumber)
        {
            Add(new KeyboardControl(Keys.Escape, Escape, 100));
			// This constructor switches mode with G, while the two-argument constructor below uses
			// M for the same handler.
			Add(new KeyboardControl(Keys.G, SwitchGameMode, 100));

            Add(new KeyboardControl(Keys.Up, MenuUp, 200));
            Add(new KeyboardControl(Keys.Down, MenuDown, 200));
            Add(new KeyboardControl(Keys.Left, MenuLeft, 200));
            Add(new KeyboardControl(Keys.Right, MenuRight, 200));
        }

        /// <summary>
        /// Initializes the default gamepad controller.
        /// </summary>
        public MenuController(PlayerIndex playerIndex) : base(playerIndex)
        {
        }

        /// <summary>
        /// Initializes a new gamepad variable that accepts player number
        /// and the player index.
        /// </summary>
        public MenuController(int player, PlayerIndex playerIndex) : base(player, playerIndex)
        {
            Add(new KeyboardControl(Keys.Escape, Escape, 100));
			Add(new KeyboardControl(Keys.M, SwitchGameMode, 100));

            Add(new KeyboardControl(Keys.Up, MenuUp, 200));
            Add(new KeyboardControl(Keys.Down, MenuDown, 200));
            Add(new KeyboardControl(Keys.Left, MenuLeft, 200));
            Add(new KeyboardControl(Keys.Right, MenuRight, 200));
        }

        void Escape(ControllerBoolEventArgs args)
        {
            ControllerDemo._self.Exit();
        }

        void SwitchGameMode(ControllerBoolEventArgs args)
        {
			// Takes effect from the next ControllerDemo.Update, which then updates only
			// GameController instances, so these menu bindings go idle.
			ControllerDemo._self.gameMode = ControllerDemo.GameMode.Game;
        }

        void MenuUp(ControllerBoolEventArgs args)
        {
            // Only red, green and blue are overwritten, so alpha is kept from the current
            // backColor; all three at 1 give a white background.
            Vector4 buffer = ControllerDemo._self.backColor.ToVector4();

            buffer.X = 1;
            buffer.Y = 1;
            buffer.Z = 1;

            ControllerDemo._self.backColor = new Color(buffer);
        }

        void MenuDown(ControllerBoolEventArgs args)
        {
            // Setting red, green and blue to 0 while keeping alpha turns the background black,
            // whatever colour it had before.
            Vector4 buffer = ControllerDemo._self.backColor.ToVector4();

            buffer.X = 0;
            buffer.Y = 0;
            buffer.Z = 0;

            ControllerDemo._self.backColor = new Color(buffer);
        }

        void MenuLeft(ControllerBoolEventArgs args)
        {

        }

        void MenuRight(ControllerBoolEventArgs args)
        {

        }
    }
}
