/*
 * Runs the real game as Program.Main does, on the test's thread, with a scripted player: a
 * component that steps a scenario (an IEnumerable yielding once per frame; a yielded IEnumerable
 * runs as a sub-step) and presses keys by pushing SDL key events into MonoGame's own event loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ButtonsGame.Tests
{
    /// <summary>Reflection on the game's private state.</summary>
    static class R
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        static FieldInfo Field(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All);
                if (f != null) return f;
            }
            throw new MissingFieldException(name);
        }

        public static T Get<T>(object o, string name) { return (T)Field(o.GetType(), name).GetValue(o); }
        public static void Set(object o, string name, object value) { Field(o.GetType(), name).SetValue(o, value); }
        public static T Static<T>(Type t, string name) { return (T)Field(t, name).GetValue(null); }
        public static void SetStatic(Type t, string name, object value) { Field(t, name).SetValue(null, value); }

        public static object Call(object o, string name, params object[] args)
        {
            return o.GetType().GetMethod(name, All).Invoke(o, args);
        }
    }

    /// <summary>SDL calls into the very library MonoGame loaded.</summary>
    static class Sdl
    {
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate int PushEventFn(byte[] ev);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] delegate uint WindowIdFn(IntPtr window);

        static IntPtr Library
        {
            get { return R.Static<IntPtr>(typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Sdl"), "NativeLibrary"); }
        }

        static T Fn<T>(string name) where T : Delegate
        {
            return Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(Library, name));
        }

        /// <summary>SDL's scancode of each key the tests press.</summary>
        static readonly Dictionary<Keys, int> scancodes = new Dictionary<Keys, int>
        {
            { Keys.A, 4 }, { Keys.B, 5 }, { Keys.C, 6 }, { Keys.E, 8 }, { Keys.Q, 20 }, { Keys.X, 27 },
            { Keys.Y, 28 }, { Keys.Z, 29 }, { Keys.Enter, 40 }, { Keys.Escape, 41 }, { Keys.Space, 44 },
            { Keys.Right, 79 }, { Keys.Left, 80 }, { Keys.Down, 81 }, { Keys.Up, 82 },
        };

        /// <summary>Pushes an SDL_KEYDOWN or SDL_KEYUP event for the window.</summary>
        public static void Key(Keys key, bool down, IntPtr window)
        {
            int scancode = scancodes[key];
            int sym;
            if (key >= Keys.A && key <= Keys.Z) sym = 'a' + (key - Keys.A);
            else if (key == Keys.Enter) sym = 13;
            else if (key == Keys.Escape) sym = 27;
            else if (key == Keys.Space) sym = 32;
            else sym = scancode | (1 << 30);

            byte[] ev = new byte[56];                                    // sizeof(SDL_Event)
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(ev, 0);   // type
            BitConverter.GetBytes(Fn<WindowIdFn>("SDL_GetWindowID")(window)).CopyTo(ev, 8);
            ev[12] = (byte)(down ? 1 : 0);                               // state
            BitConverter.GetBytes(scancode).CopyTo(ev, 16);              // keysym.scancode
            BitConverter.GetBytes(sym).CopyTo(ev, 20);                   // keysym.sym
            if (Fn<PushEventFn>("SDL_PushEvent")(ev) != 1)
                throw new InvalidOperationException("SDL_PushEvent failed");
        }
    }

    /// <summary>Steps the scenario once a frame, after every other component.</summary>
    sealed class Driver : GameComponent
    {
        readonly Stack<IEnumerator> steps = new Stack<IEnumerator>();
        public Exception Failure;
        public bool Finished;
        public TimeSpan Now;
        readonly Action watch;

        public Driver(Microsoft.Xna.Framework.Game game, IEnumerable script, Action watch) : base(game)
        {
            UpdateOrder = int.MaxValue;
            this.watch = watch;
            steps.Push(script.GetEnumerator());
        }

        public override void Update(GameTime gameTime)
        {
            if (Finished || Failure != null) return;
            Now = gameTime.TotalGameTime;
            try
            {
                watch();
                while (steps.Count > 0)
                {
                    IEnumerator top = steps.Peek();
                    if (!top.MoveNext()) { steps.Pop(); continue; }
                    if (top.Current is IEnumerable inner) { steps.Push(inner.GetEnumerator()); continue; }
                    return;
                }
                Finished = true;
            }
            catch (Exception e)
            {
                Failure = e;
            }
            Game.Exit();
        }
    }

    /// <summary>
    /// Base of the tests that run the game: each gets its own storage folder, a signed-out
    /// profile, trial mode and fresh menu data.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string StorageDir;
        internal Game Game;
        Driver driver;

        /// <summary>The game time of the frame being run.</summary>
        protected TimeSpan Now { get { return driver.Now; } }

        protected GameTest()
        {
            StorageDir = Path.Combine(Path.GetTempPath(), "buttons-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("BUTTONS_STORAGE_DIR", StorageDir);
            ResetStatics();
        }

        public void Dispose()
        {
            ResetStatics();
            Environment.SetEnvironmentVariable("BUTTONS_STORAGE_DIR", null);
            try { Directory.Delete(StorageDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }

        static void ResetStatics()
        {
            SetTrial(true);
            R.Set(Gamer.SignedInGamers, "gamers", new SignedInGamer[4]);
            MenuScreen.saveData = new SaveData();
        }

        protected static void SetTrial(bool trial)
        {
            R.SetStatic(typeof(Guide), "isTrialMode", trial);
        }

        /// <summary>Runs the game until the script ends; fails on a script failure.</summary>
        protected void Run(IEnumerable script)
        {
            Driver driver = RunGame(script);
            if (driver.Failure != null) ExceptionDispatchInfo.Capture(driver.Failure).Throw();
            Assert.True(driver.Finished, "The game stopped before the scenario finished.");
        }

        /// <summary>Runs the game, which must exit by itself while the script still runs.</summary>
        protected void RunUntilGameExits(IEnumerable script)
        {
            Driver driver = RunGame(script);
            if (driver.Failure != null) ExceptionDispatchInfo.Capture(driver.Failure).Throw();
            Assert.False(driver.Finished, "The scenario finished but the game did not exit.");
        }

        Driver RunGame(IEnumerable script)
        {
            // MonoGame's UI thread is the thread that first touched it; the game runs on this one.
            R.SetStatic(typeof(Microsoft.Xna.Framework.Game).Assembly.GetType("Microsoft.Xna.Framework.Threading"),
                "_mainThreadId", Environment.CurrentManagedThreadId);
            List<WeakReference> removed = new List<WeakReference>();
            TopHistory.Clear();
            SeenScreens.Clear();
            // A game that stops running frames would hang the whole run: end it with a message.
            using (new System.Threading.Timer(_ => Environment.FailFast("The game hung: " + GetType().Name + " " + Describe()),
                null, TimeSpan.FromMinutes(3), System.Threading.Timeout.InfiniteTimeSpan))
            {
                try
                {
                    using (Game game = new Game())
                    {
                        Game = game;
                        driver = new Driver(game, script, Watch);
                        game.Components.Add(driver);
                        game.Components.ComponentRemoved += (sender, e) => removed.Add(new WeakReference(e.GameComponent, true));
                        game.Run();
                    }
                }
                finally
                {
                    // The game takes components out of Components without disposing them
                    // (Game.UnloadContent, GameplayScreen.UnloadContent), so their finalizers would
                    // run their UnloadContent on the finalizer thread after this game has gone.
                    foreach (WeakReference component in removed) if (component.Target != null) GC.SuppressFinalize(component.Target);
                    // MonoGame deletes a disposed GL context in the next frame of whatever game
                    // runs next, after SDL has closed its display (which freed it already).
                    R.Static<IList>(typeof(Microsoft.Xna.Framework.Graphics.GraphicsDevice), "_disposeContexts").Clear();
                }
            }
            return driver;
        }

        // ---- Reading the game ----

        internal ScreenManager Manager { get { return R.Get<ScreenManager>(Game, "screenManager"); } }

        internal GameScreen[] Screens { get { return Manager == null ? new GameScreen[0] : Manager.GetScreens(); } }

        internal GameScreen Top { get { return Screens.LastOrDefault(); } }

        internal T TopAs<T>() where T : GameScreen
        {
            T screen = Top as T;
            Assert.True(screen != null, "Expected " + typeof(T).Name + " on top but found " + Describe());
            return screen;
        }

        internal string Describe()
        {
            return "[" + string.Join(", ", Screens.Select(s => s.GetType().Name + ":" + s.ScreenState)) + "]"
                + " after " + string.Join(" > ", TopHistory.Select(t => t.Name));
        }

        /// <summary>The screens that were on top, in turn, since the game started.</summary>
        internal readonly List<Type> TopHistory = new List<Type>();

        /// <summary>Every screen the game has held since it started.</summary>
        internal readonly List<GameScreen> SeenScreens = new List<GameScreen>();

        /// <summary>Run at the end of every frame, before the scenario's step.</summary>
        protected Action EachFrame;

        void Watch()
        {
            EachFrame?.Invoke();
            SeenScreens.AddRange(Screens.Except(SeenScreens));
            GameScreen top = Top;
            if (top != null && (TopHistory.Count == 0 || TopHistory[TopHistory.Count - 1] != top.GetType()))
                TopHistory.Add(top.GetType());
        }

        internal static List<string> Entries(MenuScreen menu)
        {
            IList<MenuEntry> entries = (IList<MenuEntry>)typeof(MenuScreen)
                .GetProperty("MenuEntries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(menu);
            return entries.Select(e => e.Text).ToList();
        }

        internal static int Selected(MenuScreen menu) { return R.Get<int>(menu, "selectedEntry"); }

        internal GameplayScreen Gameplay { get { return Screens.OfType<GameplayScreen>().FirstOrDefault(); } }

        // ---- Steps ----

        /// <summary>Waits until the condition holds, failing after the timeout.</summary>
        protected IEnumerable Until(Func<bool> condition, string what, double seconds = 10)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds)
                    throw new TimeoutException("Timed out after " + seconds + " s waiting for " + what + "; screens " + Describe());
                yield return null;
            }
        }

        protected IEnumerable Frames(int count)
        {
            for (int i = 0; i < count; i++) yield return null;
        }

        /// <summary>
        /// A press: the key goes down until the game has seen it for a frame, then up again. (One
        /// tick of the game may run several updates, so the wait is on what the game reads.)
        /// </summary>
        protected IEnumerable Press(Keys key)
        {
            Sdl.Key(key, true, Game.Window.Handle);
            yield return Until(() => Keyboard.GetState().IsKeyDown(key), key + " down", 5);
            yield return null;
            Sdl.Key(key, false, Game.Window.Handle);
            yield return Until(() => Keyboard.GetState().IsKeyUp(key), key + " up", 5);
            yield return null;
        }

        /// <summary>Waits until a screen of type T is on top and takes input.</summary>
        protected IEnumerable UntilTop<T>(double seconds = 10) where T : GameScreen
        {
            return Until(() => Top is T && Top.IsActive, typeof(T).Name + " on top", seconds);
        }

        /// <summary>Moves the highlight of the menu on top to the entry and selects it.</summary>
        protected IEnumerable Choose(string entry)
        {
            MenuScreen menu = TopAs<MenuScreen>();
            List<string> texts = Entries(menu);
            int index = texts.IndexOf(entry);
            if (index < 0) index = texts.FindIndex(t => t.StartsWith(entry, StringComparison.Ordinal));
            Assert.True(index >= 0, "No entry " + entry + " in " + string.Join(" | ", Entries(menu)));
            for (int presses = 0; Selected(menu) != index; presses++)
            {
                Assert.True(presses < 2 * texts.Count, "The highlight does not reach " + entry + "; screens " + Describe());
                yield return Press(Keys.Down);
            }
            yield return Press(Keys.Enter);
        }

        /// <summary>From the start to the Main Menu.</summary>
        protected IEnumerable ToMainMenu()
        {
            yield return UntilTop<Welcome>(20);
            yield return Press(Keys.Enter);
            yield return UntilTop<MainMenuScreen>();
        }

        // ---- Storage ----

        /// <summary>Writes the save file before the game starts, as an earlier session would have.</summary>
        protected static void Seed(SaveData data)
        {
            SaveLoadManager.SaveGameData(data, Microsoft.Xna.Framework.Storage.StorageDevice.Open());
        }

        /// <summary>What the save file holds.</summary>
        protected static SaveData Saved()
        {
            return SaveLoadManager.LoadGameData(Microsoft.Xna.Framework.Storage.StorageDevice.Open());
        }

        // ---- Gameplay ----

        internal string State { get { return R.Get<object>(Gameplay, "gameState").ToString(); } }
        internal int Level { get { return R.Get<int>(Gameplay, "gameLevel"); } }
        internal int Lives { get { return R.Get<int>(Gameplay, "gameLives"); } }
        internal SaveData PlayData { get { return R.Get<SaveData>(Gameplay, "saveData"); } }
        internal List<string> Sequence { get { return R.Get<List<GameObject>>(Gameplay, "sequence").Select(b => b.type).ToList(); } }

        /// <summary>The pad button each sequence button is answered with, through the virtual pad.</summary>
        internal static Keys KeyOf(string button)
        {
            return (Keys)Enum.Parse(typeof(Keys), button);
        }

        /// <summary>Main Menu, Play Game, until the game is being played.</summary>
        protected IEnumerable ToGameplay()
        {
            yield return ToMainMenu();
            yield return Choose(Resource.PlayGame);
            yield return Until(() => Gameplay != null && R.Get<bool>(Gameplay, "playingGame"), "the game to be played", 20);
        }

        protected IEnumerable UntilPlayersTurn(double seconds = 10)
        {
            return Until(() => State == "PlayersTurn", "the player's turn", seconds);
        }

        /// <summary>Repeats the computer's whole sequence once it is the player's turn.</summary>
        protected IEnumerable PlayLevel()
        {
            yield return UntilPlayersTurn();
            int level = Level;
            foreach (string button in Sequence)
                yield return Answer(KeyOf(button));
            Assert.Equal(level + 1, Level);
        }

        /// <summary>A button pressed in the player's turn, which takes one 0.1 s after the last press.</summary>
        protected IEnumerable Answer(Keys key)
        {
            yield return Until(() => Now - R.Get<TimeSpan>(Gameplay, "buttonPressedTime") > TimeSpan.FromSeconds(0.12), "a press to be taken");
            yield return Press(key);
        }

        /// <summary>A wrong button for the one the player must press next.</summary>
        protected Keys WrongKey()
        {
            string right = Sequence[R.Get<int>(Gameplay, "sequenceIndex")];
            return new[] { Keys.A, Keys.B, Keys.X, Keys.Y }.First(k => k.ToString() != right);
        }

        /// <summary>Pause, Quit Game, confirm: back to the Main Menu.</summary>
        protected IEnumerable QuitToMainMenu()
        {
            yield return Press(Keys.Escape);
            yield return UntilTop<PauseMenuScreen>();
            yield return Choose(Resource.QuitGame);
            yield return UntilTop<MessageBoxScreen>();
            yield return Press(Keys.Enter);
            yield return UntilTop<MainMenuScreen>();
        }
    }
}
