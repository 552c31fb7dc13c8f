/*
 * Checks the running demo end to end through the one shared RunningProgram fixture, pressing keys
 * and plugging in virtual pads through SDL and then reading the game's fields. The priority
 * orderer runs the start-up check first (priority -1) and EscapeQuits last (priority 1), because
 * quitting ends the shared program. All other tests have priority 0. Because tests share one game,
 * each sets the mode it needs and restores what later tests rely on. Most checks poll with
 * RunningProgram.Until, because the game updates on its own thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BravoRa.Engine.Controllers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using Xunit.Priority;

namespace DWControllerDemo.Tests
{
    /// <summary>
    /// The jobs of the running program, in the order a user meets them: it starts first and quits last.
    /// </summary>
    [TestCaseOrderer(PriorityOrderer.Name, PriorityOrderer.Assembly), DefaultPriority(0)]
    public class RunningProgramTests : IClassFixture<RunningProgram>
    {
        /// <summary>
        /// Shared across every test in the class through IClassFixture, so each test sees the state
        /// the last one left.
        /// </summary>
        readonly RunningProgram program;
        readonly ControllerDemo game;
        static readonly Type[] ControllerTypes = { typeof(MenuController), typeof(GameController) };

        public RunningProgramTests(RunningProgram program)
        {
            this.program = program;
            game = program.Game;
        }

        /// <summary>
        /// Compares channels within 0.01 because Color stores 8 bits per channel; for example 0.5f
        /// comes back as 128/255, about 0.502.
        /// </summary>
        static void AssertColor(float r, float g, float b, Color actual)
        {
            Vector4 v = actual.ToVector4();
            Assert.True(Math.Abs(v.X - r) < 0.01f && Math.Abs(v.Y - g) < 0.01f && Math.Abs(v.Z - b) < 0.01f, "colour " + actual);
        }

        [Fact, Priority(-1)]
        public void StartsInMenuModeWithItsContentOnCornflowerBlue()
        {
            Assert.NotNull(game.background);
            Assert.NotNull(game.character);
            Assert.Equal(ControllerDemo.GameMode.Menu, game.gameMode);
            Assert.Equal(Color.CornflowerBlue, game.backColor);
            Assert.True(program.Thread.IsAlive);
        }

        [Fact]
        public void MenuModeUpMakesTheBackgroundWhiteAndDownBlack()
        {
            // Set directly because an earlier test may have left the game in game mode.
            game.gameMode = ControllerDemo.GameMode.Menu;
            // Held for 250 ms so the game sees the key down across at least one firing of its
            // control before it is released.
            RunningProgram.Hold(RunningProgram.Up, 250);
            RunningProgram.Until(() => game.backColor == Color.White);
            RunningProgram.Hold(RunningProgram.Down, 250);
            RunningProgram.Until(() => game.backColor == Color.Black);
        }

        [Fact]
        public void GSwitchesToGameModeAndMBackAndTheOtherModesKeysDoNothing()
        {
            game.gameMode = ControllerDemo.GameMode.Menu;
            // In menu mode M is not bound. Hold has already waited 200 ms in all, so the mode is
            // checked straight away.
            RunningProgram.Hold(RunningProgram.M, 150);
            Assert.Equal(ControllerDemo.GameMode.Menu, game.gameMode);

            RunningProgram.Hold(RunningProgram.G, 150);
            RunningProgram.Until(() => game.gameMode == ControllerDemo.GameMode.Game);
            // Starting from black lets the test tell that Up, in game mode, did not apply the
            // menu's white.
            game.backColor = Color.Black;
            RunningProgram.Hold(RunningProgram.Up, 250);
            Assert.NotEqual(Color.White, game.backColor);

            RunningProgram.Hold(RunningProgram.M, 150);
            RunningProgram.Until(() => game.gameMode == ControllerDemo.GameMode.Menu);
        }

        /// <summary>One press of the key in game mode, from the given colour: what the first step gives.</summary>
        Color GameModeStep(int key, Color from)
        {
            // The mode and colour are set from the test thread, so the first colour change seen
            // can only come from this key press.
            game.gameMode = ControllerDemo.GameMode.Game;
            game.backColor = from;
            RunningProgram.Press(key, true);
            RunningProgram.Until(() => game.backColor != from);
            Color step = game.backColor;
            RunningProgram.Press(key, false);
            // Waits until the key-up has reached the game before the next step presses a key
            // again.
            Thread.Sleep(150);
            return step;
        }

        [Fact]
        public void GameModeUpAndDownShiftTheColourClampedToZeroAndOne()
        {
            // Up adds 0.1 to red, takes 0.1 from green and adds 0.3 to blue; Down does the
            // reverse.
            AssertColor(0.6f, 0.4f, 0.8f, GameModeStep(RunningProgram.Up, new Color(0.5f, 0.5f, 0.5f)));
            AssertColor(0.4f, 0.6f, 0.2f, GameModeStep(RunningProgram.Down, new Color(0.5f, 0.5f, 0.5f)));
            // From (0.95, 0.05, 0.8), Up would give 1.05, -0.05 and 1.1, so the expected result is
            // clamped to (1, 0, 1).
            AssertColor(1f, 0f, 1f, GameModeStep(RunningProgram.Up, new Color(0.95f, 0.05f, 0.8f)));
            AssertColor(0f, 1f, 0f, GameModeStep(RunningProgram.Down, new Color(0.05f, 0.95f, 0.2f)));
            // Later tests that press Up, Down or M expect menu mode.
            game.gameMode = ControllerDemo.GameMode.Menu;
        }

        [Fact]
        public void ManagerMakesOneControllerOfEachTypeForTheKeyboardPlayer()
        {
            // Gives the game's manager time to settle after any pads earlier tests left behind.
            Thread.Sleep(100);
            foreach (Type type in ControllerTypes)
            {
                Controller controller = Assert.Single(program.Manager.GetControllers(type));
                Assert.IsType(type, controller);
                Assert.Equal(ControllerType.PC_ONLY, controller.playerControllerType);
                Assert.Equal(1, controller.playerNumber);
                Assert.Equal(PlayerIndex.One, controller.playerIndex);
            }
        }

        /// <summary>
        /// True when no controller of either type is bound to anything but the keyboard.
        /// </summary>
        static bool OnlyKeyboardControllers(ControllerManager manager)
        {
            foreach (Type type in ControllerTypes)
                if (manager.GetControllers(type).Exists(c => c.playerControllerType != ControllerType.PC_ONLY))
                    return false;
            return true;
        }

        [Fact]
        public void PadAttachedAfterStartGetsOneXboxControllerOfEachTypeUntilDetached()
        {
            int removed = 0;
            // Counts removals on the static event. The handler's delegate type needs a return
            // value, so it returns null.
            ControllerManager.OnControllerRemoved onRemoved = n => { Interlocked.Increment(ref removed); return null; };
            ControllerManager.onControllerRemoved += onRemoved;
            int pad = RunningProgram.AttachPad();
            try
            {
                // Waits for the pad to appear in the manager. The sleep after it lets controllers
                // of both types be created.
                RunningProgram.Until(() => !OnlyKeyboardControllers(program.Manager));
                Thread.Sleep(100);
                foreach (Type type in ControllerTypes)
                {
                    // The pad gets its own XBOX_ONLY controllers as player 1 on PlayerIndex.One,
                    // beside the keyboard's PC_ONLY ones.
                    Controller controller = Assert.Single(program.Manager.GetControllers(type), c => c.playerControllerType != ControllerType.PC_ONLY);
                    Assert.IsType(type, controller);
                    Assert.Equal(ControllerType.XBOX_ONLY, controller.playerControllerType);
                    Assert.Equal(PlayerIndex.One, controller.playerIndex);
                    Assert.Equal(1, controller.playerNumber);
                }
            }
            finally
            {
                // Detaches in finally so a failed check does not leave a pad plugged in for later
                // tests.
                RunningProgram.DetachPad(pad);
            }
            // Two removals are expected, one per controller type. The handler is removed
            // afterwards because the event is static and would outlive the test.
            RunningProgram.Until(() => OnlyKeyboardControllers(program.Manager) && removed == 2);
            ControllerManager.onControllerRemoved -= onRemoved;
        }

        static void AssertSingleOfEachType(ControllerManager manager, ControllerType kind, PlayerIndex index)
        {
            foreach (Type type in ControllerTypes)
                Assert.Single(manager.GetControllers(type), c => c.playerControllerType == kind && c.playerIndex == index);
        }

        [Fact]
        public void PadsAttachedBeforeTheFirstUpdateGiveTheKeyboardOnePcAndXboxControllerUntilUnplugged()
        {
            RunningProgram.AttachPad();
            RunningProgram.AttachPad();
            try
            {
                // Once PlayerIndex.Two reports connected, MonoGame has seen both pads.
                RunningProgram.Until(() => GamePad.GetState(PlayerIndex.Two).IsConnected);
                // A fresh manager is made so that both pads are already present at its first
                // update.
                ControllerManager manager = new ControllerManager(ControllerManager.clientSize.X, ControllerManager.clientSize.Y, new List<Type>(ControllerTypes));
                manager.Update();
                manager.Update();
                AssertSingleOfEachType(manager, ControllerType.PC_AND_XBOX, PlayerIndex.One);
                // Three menu controllers in all, one of them the keyboard's PC_AND_XBOX.
                Assert.Equal(3, manager.GetControllers(typeof(MenuController)).Count);

                // Index 0 is the first pad; after it is detached, the keyboard is expected to pair
                // with the pad on PlayerIndex.Two.
                RunningProgram.DetachPad(0);
                RunningProgram.Until(() => !GamePad.GetState(PlayerIndex.One).IsConnected);
                manager.Update();
                AssertSingleOfEachType(manager, ControllerType.PC_AND_XBOX, PlayerIndex.Two);

                RunningProgram.DetachPad(0);
                RunningProgram.Until(() => !GamePad.GetState(PlayerIndex.Two).IsConnected);
                manager.Update();
                // With both pads gone, the keyboard falls back to PC_ONLY on PlayerIndex.One.
                AssertSingleOfEachType(manager, ControllerType.PC_ONLY, PlayerIndex.One);
            }
            finally
            {
                // Clears any pads a failed check left attached.
                RunningProgram.DetachPad(0);
                RunningProgram.DetachPad(0);
            }
            // The game's own manager also saw the pads, so the test waits for it to return to
            // keyboard-only controllers.
            RunningProgram.Until(() => OnlyKeyboardControllers(program.Manager));
        }

        static MouseState Mouse(int x, int y, int wheel, ButtonState left, ButtonState middle, ButtonState right)
        {
            // The two extra mouse buttons are always released.
            return new MouseState(x, y, wheel, left, middle, right, ButtonState.Released, ButtonState.Released);
        }

        [Fact]
        public void MouseButtonsFireOnlyForTheirOwnButton()
        {
            List<object> args = new List<object>();
            List<ControlType> fired = new List<ControlType>();
            ControlType[] buttons = { ControlType.LeftButton, ControlType.MiddleButton, ControlType.RightButton };
            List<MouseControl> controls = new List<MouseControl>();
            foreach (ControlType button in buttons)
                controls.Add(new MouseControl(button, (ControllerBoolEventArgs a) => fired.Add(button), 0));

            for (int pressed = 0; pressed < buttons.Length; pressed++)
            {
                // A new array is all Released, the enum's default, so only the button at this
                // loop's index is pressed.
                ButtonState[] states = new ButtonState[3];
                states[pressed] = ButtonState.Pressed;
                fired.Clear();
                Thread.Sleep(2);
                foreach (MouseControl control in controls)
                    control.Update(Mouse(0, 0, 0, states[0], states[1], states[2]), ref args);
                Assert.Equal(new[] { buttons[pressed] }, fired);
            }
        }

        [Fact]
        public void MouseScrollWheelGivesItsDirection()
        {
            List<object> args = new List<object>();
            int? got = null;
            MouseControl control = new MouseControl(ControlType.ScrollWheel, (ControllerIntEventArgs a) => got = a.value, 0);
            int start = Microsoft.Xna.Framework.Input.Mouse.GetState().ScrollWheelValue;
            // Up 120 is expected to give 1, and the same value again gives no callback. Back down
            // to the start gives -1, so only the direction of each change is reported.
            int[] wheel = { start + 120, start + 120, start };
            int?[] expected = { 1, null, -1 };
            for (int i = 0; i < wheel.Length; i++)
            {
                got = null;
                Thread.Sleep(2);
                control.Update(Mouse(0, 0, wheel[i], ButtonState.Released, ButtonState.Released, ButtonState.Released), ref args);
                Assert.Equal(expected[i], got);
            }
        }

        [Fact]
        public void MouseMotionGivesTheOffsetFromTheWindowCentre()
        {
            List<object> args = new List<object>();
            Vector2? got = null;
            MouseControl control = new MouseControl(ControlType.Motion, (ControllerVec2EventArgs a) => got = a.value, 0);
            Point size = ControllerManager.clientSize;

            Thread.Sleep(2);
            // 100 px right of centre gives 0.5 and 40 px above it gives 0.2. That is 200 px per
            // unit, with up counted as positive.
            control.Update(Mouse(size.X / 2 + 100, size.Y / 2 - 40, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released), ref args);
            Assert.Equal(0.5f, got.Value.X, 5);
            Assert.Equal(0.2f, got.Value.Y, 5);

            got = null;
            Thread.Sleep(2);
            // A position on the left edge, on the centre line, is expected to fire nothing.
            control.Update(Mouse(0, size.Y / 2, 0, ButtonState.Released, ButtonState.Released, ButtonState.Released), ref args);
            Assert.Null(got);
        }

        [Fact, Priority(1)]
        public void EscapeQuits()
        {
            // Escape is bound in menu mode, the mode the program is in when a user quits.
            game.gameMode = ControllerDemo.GameMode.Menu;
            RunningProgram.Hold(RunningProgram.Escape, 150);
            // Join shows that Run returned. Error stays null only if the entry point threw
            // nothing. The fixture's Dispose then finds the thread ended and presses nothing.
            Assert.True(program.Thread.Join(5000), "Run did not return");
            Assert.Null(program.Error);
        }
    }
}
