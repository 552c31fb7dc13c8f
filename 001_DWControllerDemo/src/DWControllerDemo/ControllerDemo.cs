#region Using Statements
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class ControllerDemo : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Owns the graphics device; its viewport size is read in Initialize to size the controller
        /// manager.
        /// </summary>
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        /// <summary>
        /// Set in the constructor so controller handlers can reach the running game, its mode and
        /// its back color; it holds the last instance constructed.
        /// </summary>
        public static ControllerDemo _self;
        private ControllerManager controllerManager;

        public Texture2D background;
        public Texture2D character;

        /// <summary>
        /// Passed by ref to every active controller's Update; Initialize puts this game in it as
        /// its only element.
        /// </summary>
        private List<object> args = new List<object>();
		
		public enum GameMode
		{
			Game = 0,
			Menu
		}
		
		/// <summary>
		/// Starts in Menu, so MenuController bindings are the first to respond.
		/// </summary>
		public GameMode gameMode = GameMode.Menu;
        public Color backColor = Color.CornflowerBlue;

        public ControllerDemo()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            _self = this;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            List<Type> buffer = new List<Type>();

            buffer.Add(typeof(MenuController));
            // Update looks these types up with GetControllers, so a controller type missing here
            // never runs.
            buffer.Add(typeof(GameController));

            controllerManager = new ControllerManager(graphics.GraphicsDevice.Viewport.Width, graphics.GraphicsDevice.Viewport.Height, buffer);

            args.Add(this);

            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            background = Content.Load<Texture2D>("CreditScreen");
            character = Content.Load<Texture2D>("EleIcon");
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            // Runs once per frame before the active mode's controllers are updated.
            controllerManager.Update();

            // Only the current mode's controllers are updated. A handler that switches mode takes
            // effect next frame, because this frame's list is already fetched.
            switch (gameMode)
            {
                case GameMode.Menu:
                List<Controller> list = controllerManager.GetControllers(typeof(MenuController));
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Update(ref args);
                }
                break;

                case GameMode.Game:
                // Reuses the list variable from the Menu case; both switch sections share one
                // scope.
                list = controllerManager.GetControllers(typeof(GameController));
                for (int i = 0; i < list.Count; i++)
                {
                    list[i].Update(ref args);
                }
                break;
            }

            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            // backColor is changed by controller handlers, so clearing with it every frame shows
            // their changes.
            graphics.GraphicsDevice.Clear(backColor);

            base.Draw(gameTime);
        }
    }
}
