/*
 * Stand-in for a controller: this machine has none, and the game reads its controls only through
 * GamePad.GetState. VirtualGamePad attaches a virtual game controller to the SDL library MonoGame
 * runs on, so MonoGame opens it like a plugged-in pad (GamePad One when no real pad came first).
 * Every frame, before the other components read the pads, it presses the pad's buttons from the
 * keyboard: A, B, X and Y for the face buttons, the arrow keys for the DPad, Q and E for the left
 * and right shoulder, Z and C for the left and right stick click.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace ButtonsGame
{
    /// <summary>
    /// A virtual game controller worked from the keyboard.
    /// </summary>
    public sealed class VirtualGamePad : GameComponent
    {
        // SDL_JOYSTICK_TYPE_GAMECONTROLLER, with the axes and buttons of SDL's game controller.
        private const int GameControllerType = 1;
        private const int AxisCount = 6;
        private const int ButtonCount = 15;

        /// <summary>
        /// The key that presses each button, in the order of SDL's game controller buttons:
        /// A, B, X, Y, Back, Guide, Start, left stick, right stick, left shoulder, right shoulder,
        /// DPad up, down, left, right. Keys.None leaves a button unpressed.
        /// </summary>
        private static readonly Keys[] buttonKeys =
        {
            Keys.A, Keys.B, Keys.X, Keys.Y,
            Keys.None, Keys.None, Keys.None,
            Keys.Z, Keys.C,
            Keys.Q, Keys.E,
            Keys.Up, Keys.Down, Keys.Left, Keys.Right,
        };

        private readonly SdlJoystick sdl;
        private IntPtr joystick;

        /// <summary>
        /// Attaches the virtual controller. SDL announces it to MonoGame, which opens it when it
        /// next reads SDL's events, before the game's first Initialize when attached from the
        /// game's constructor. (Game is spelled out: in this namespace it is ButtonsGame.Game.)
        /// </summary>
        public VirtualGamePad(Microsoft.Xna.Framework.Game game)
            : base(game)
        {
            // Before every other component, so that they read this frame's presses.
            UpdateOrder = int.MinValue;

            sdl = SdlJoystick.Load();

            if (sdl == null)
            {
                Debug.WriteLine("VirtualGamePad: SDL's virtual joysticks are not available.");
                return;
            }

            int deviceIndex = sdl.AttachVirtual(GameControllerType, AxisCount, ButtonCount, 0);

            if (deviceIndex < 0)
            {
                Debug.WriteLine("VirtualGamePad: could not attach: " + sdl.Error());
                return;
            }

            joystick = sdl.Open(deviceIndex);

            if (joystick == IntPtr.Zero)
            {
                Debug.WriteLine("VirtualGamePad: could not open: " + sdl.Error());
                sdl.DetachVirtual(deviceIndex);
                return;
            }
        }

        public override void Update(GameTime gameTime)
        {
            Press(Keyboard.GetState());

            base.Update(gameTime);
        }

        /// <summary>
        /// Sets every button from the keys held in keyboard and hands the buttons to SDL's
        /// joystick state at once, so GamePad.GetState shows them from now on.
        /// </summary>
        internal void Press(KeyboardState keyboard)
        {
            if (joystick == IntPtr.Zero)
            {
                return;
            }

            for (int button = 0; button < ButtonCount; button++)
            {
                Keys key = buttonKeys[button];
                bool pressed = key != Keys.None && keyboard.IsKeyDown(key);
                sdl.SetVirtualButton(joystick, button, (byte)(pressed ? 1 : 0));
            }

            // SDL copies a virtual joystick's values into the state that SDL_GameControllerGetButton
            // reads only when the joystick is updated, which otherwise waits for the next frame's
            // event pump.
            sdl.Update();
        }

        protected override void Dispose(bool disposing)
        {
            // SDL frees its virtual joysticks when it quits; detaching is only tidying up, and
            // only safe from the game's own thread while SDL still runs, not from a finalizer.
            if (disposing && joystick != IntPtr.Zero)
            {
                int instanceId = sdl.InstanceId(joystick);
                sdl.Close(joystick);
                joystick = IntPtr.Zero;

                int count = sdl.NumJoysticks();

                for (int i = 0; i < count; i++)
                {
                    if (sdl.DeviceInstanceId(i) == instanceId)
                    {
                        sdl.DetachVirtual(i);
                        break;
                    }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The SDL2 joystick functions the pad calls, taken from the very library MonoGame loaded.
        /// </summary>
        private sealed class SdlJoystick
        {
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int AttachVirtualFunction(int type, int naxes, int nbuttons, int nhats);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int DeviceIndexFunction(int deviceIndex);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate IntPtr OpenFunction(int deviceIndex);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void CloseFunction(IntPtr joystick);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int InstanceIdFunction(IntPtr joystick);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int SetVirtualButtonFunction(IntPtr joystick, int button, byte value);

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate int CountFunction();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate void UpdateFunction();

            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            public delegate IntPtr GetErrorFunction();

            public AttachVirtualFunction AttachVirtual;
            public DeviceIndexFunction DetachVirtual;
            public DeviceIndexFunction DeviceInstanceId;
            public OpenFunction Open;
            public CloseFunction Close;
            public InstanceIdFunction InstanceId;
            public SetVirtualButtonFunction SetVirtualButton;
            public CountFunction NumJoysticks;
            public UpdateFunction Update;
            private GetErrorFunction getError;

            /// <summary>
            /// The functions, or null when SDL or its virtual joysticks (SDL 2.0.14 on) are missing.
            /// </summary>
            public static SdlJoystick Load()
            {
                IntPtr library = FindLibrary();

                if (library == IntPtr.Zero)
                {
                    return null;
                }

                try
                {
                    SdlJoystick sdl = new SdlJoystick();
                    sdl.AttachVirtual = Get<AttachVirtualFunction>(library, "SDL_JoystickAttachVirtual");
                    sdl.DetachVirtual = Get<DeviceIndexFunction>(library, "SDL_JoystickDetachVirtual");
                    sdl.DeviceInstanceId = Get<DeviceIndexFunction>(library, "SDL_JoystickGetDeviceInstanceID");
                    sdl.Open = Get<OpenFunction>(library, "SDL_JoystickOpen");
                    sdl.Close = Get<CloseFunction>(library, "SDL_JoystickClose");
                    sdl.InstanceId = Get<InstanceIdFunction>(library, "SDL_JoystickInstanceID");
                    sdl.SetVirtualButton = Get<SetVirtualButtonFunction>(library, "SDL_JoystickSetVirtualButton");
                    sdl.NumJoysticks = Get<CountFunction>(library, "SDL_NumJoysticks");
                    sdl.Update = Get<UpdateFunction>(library, "SDL_JoystickUpdate");
                    sdl.getError = Get<GetErrorFunction>(library, "SDL_GetError");
                    return sdl;
                }
                catch (EntryPointNotFoundException)
                {
                    return null;
                }
            }

            public string Error()
            {
                return Marshal.PtrToStringUTF8(getError());
            }

            /// <summary>
            /// The handle of MonoGame's own SDL library (its internal Sdl.NativeLibrary).
            /// </summary>
            private static IntPtr FindLibrary()
            {
                Type sdlType = typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Sdl");
                FieldInfo field = sdlType == null ? null :
                    sdlType.GetField("NativeLibrary", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

                return field == null ? IntPtr.Zero : (IntPtr)field.GetValue(null);
            }

            private static T Get<T>(IntPtr library, string name)
                where T : Delegate
            {
                return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
            }
        }
    }
}
