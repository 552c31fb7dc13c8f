using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using BravoRa.Engine.Controllers;

namespace DWControllerDemo.Tests
{
    /// <summary>
    /// The program as Program.Main starts it, on a thread of its own: MonoGame runs one
    /// Game per process, so every test that needs it shares this one. Keys and gamepads
    /// reach it through the SDL2 library that MonoGame loads, as a user's would.
    /// </summary>
    public class RunningProgram : IDisposable
    {
        const string Sdl = "libSDL2-2.0.so.0";
        /// <summary>
        /// SDL keycodes. Escape and letters are their ASCII characters, and the arrows are their
        /// scancodes 0x52 and 0x51 with bit 30 set.
        /// </summary>
        public const int Up = 0x40000052, Down = 0x40000051, Escape = 27, G = 'g', M = 'm';

        public readonly Thread Thread;
        public Exception Error;
        public readonly ControllerDemo Game;
        public readonly ControllerManager Manager;

        public RunningProgram()
        {
            Thread = new Thread(() =>
            {
                // Any exception from Main is kept in Error for the tests to check. Being a
                // background thread, it cannot keep the test process alive.
                try { typeof(ControllerDemo).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }); }
                catch (Exception e) { Error = e; }
            }) { IsBackground = true };
            Thread.Start();
            Until(() => ControllerDemo._self != null && ControllerDemo._self.character != null);
            Game = ControllerDemo._self;
            // The manager is a private field, so it is read by reflection.
            FieldInfo field = typeof(ControllerDemo).GetField("controllerManager", BindingFlags.NonPublic | BindingFlags.Instance);
            Manager = (ControllerManager)field.GetValue(Game);
            // Tests start only once the manager has made its controllers.
            Until(() => Manager.GetControllers(typeof(MenuController)).Count > 0);
        }

        /// <summary>Waits until the condition holds, failing after five seconds.</summary>
        public static void Until(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > 5000)
                    throw new TimeoutException("the program did not get there");
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Laid out as SDL_KeyboardEvent: type at 0, state at 12, keysym.sym at 20. The 56 bytes
        /// are the size of the SDL_Event union, which SDL_PushEvent reads in full.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 56)]
        struct KeyboardEvent
        {
            [FieldOffset(0)] public uint Type;
            [FieldOffset(12)] public byte State;
            [FieldOffset(20)] public int Sym;
        }

        [DllImport(Sdl)] static extern int SDL_PushEvent(ref KeyboardEvent e);
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtual(int type, int naxes, int nbuttons, int nhats);
        [DllImport(Sdl)] static extern int SDL_JoystickDetachVirtual(int deviceIndex);

        public static void Press(int key, bool down)
        {
            // 0x300 is SDL_KEYDOWN and 0x301 SDL_KEYUP; state 1 is pressed, 0 released.
            KeyboardEvent e = new KeyboardEvent { Type = down ? 0x300u : 0x301u, State = (byte)(down ? 1 : 0), Sym = key };
            SDL_PushEvent(ref e);
        }

        /// <summary>Holds the key down for the given time, then lets it go.</summary>
        public static void Hold(int key, int milliseconds)
        {
            Press(key, true);
            Thread.Sleep(milliseconds);
            Press(key, false);
            // Gives the game time to see the release before the next key.
            Thread.Sleep(50);
        }

        /// <summary>Plugs in a virtual gamepad; returns its SDL device index.</summary>
        public static int AttachPad()
        {
            return SDL_JoystickAttachVirtual(1, 6, 15, 0);
        }

        public static void DetachPad(int device)
        {
            SDL_JoystickDetachVirtual(device);
        }

        /// <summary>Ends the program as a user would: Escape held until it quits.</summary>
        public void Dispose()
        {
            if (Thread.IsAlive)
            {
                // Escape stays down until Main returns or six seconds pass.
                Press(Escape, true);
                Thread.Join(6000);
                Press(Escape, false);
            }
        }
    }
}
