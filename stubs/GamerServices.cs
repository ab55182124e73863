/*
 * Stand-in for Xbox LIVE's gamer services (XNA 3.1's Microsoft.Xna.Framework.GamerServices): the
 * Guide, signed-in gamers and their profiles, the marketplace and avatars. The Guide draws no
 * screens: signing in signs in one local profile named after this machine's user, the marketplace
 * sells nothing (the game stays a trial), and the storage device selector picks the one folder
 * device of Storage.cs at once. Avatars have no models here, so nothing of them is drawn.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using ButtonsGame;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Hands the gamer services the game they serve and attaches the virtual game pad.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// The game of the last GamerServicesComponent created; its GraphicsDevice makes the
        /// gamer pictures.
        /// </summary>
        internal static Game CurrentGame { get; private set; }

        public GamerServicesComponent(Game game)
            : base(game)
        {
            CurrentGame = game;
            game.Components.Add(new VirtualGamePad(game));
        }
    }

    /// <summary>
    /// The Guide: the system screens over the game.
    /// </summary>
    public static class Guide
    {
        /// <summary>
        /// The game is a trial: nothing in the program ever buys the full game.
        /// </summary>
        private static bool isTrialMode = true;

        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        /// <summary>
        /// False: the stand-in shows no Guide screens.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs in the local profile on PlayerIndex.One, named after this machine's user and
        /// signed in to LIVE (the stand-in plays LIVE's part, so onlineOnly changes nothing).
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (Gamer.SignedInGamers[PlayerIndex.One] == null)
            {
                Gamer.SignedInGamers.SignIn(PlayerIndex.One, new SignedInGamer(Environment.UserName, true));
            }
        }

        /// <summary>
        /// Shows no marketplace and buys nothing: the game stays a trial.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Picks the storage device at once: the selector completes before this returns and
        /// callback, when given, has been called.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StorageDeviceSelection selection = new StorageDeviceSelection(StorageDevice.Open(), state);

            if (callback != null)
            {
                callback(selection);
            }

            return selection;
        }

        /// <summary>
        /// The device picked, or null, as for a cancelled selector, when its folder can't be used.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return ((StorageDeviceSelection)result).Device;
        }

        /// <summary>
        /// The finished storage device selector.
        /// </summary>
        private sealed class StorageDeviceSelection : IAsyncResult
        {
            private readonly object asyncState;

            public StorageDeviceSelection(StorageDevice device, object asyncState)
            {
                Device = device;
                this.asyncState = asyncState;
            }

            public StorageDevice Device { get; private set; }

            public object AsyncState
            {
                get { return asyncState; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return new ManualResetEvent(true); }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    /// <summary>
    /// The gamers signed in on this machine.
    /// </summary>
    public static class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    /// <summary>
    /// The signed-in gamer of each controller.
    /// </summary>
    public sealed class SignedInGamerCollection
    {
        private readonly SignedInGamer[] gamers = new SignedInGamer[4];

        internal SignedInGamerCollection()
        {
        }

        /// <summary>
        /// The gamer signed in on the controller, or null when none is.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers[(int)index]; }
        }

        internal void SignIn(PlayerIndex index, SignedInGamer gamer)
        {
            gamers[(int)index] = gamer;
        }
    }

    /// <summary>
    /// A profile signed in on this machine.
    /// </summary>
    public sealed class SignedInGamer
    {
        private readonly string gamertag;
        private readonly bool isSignedInToLive;
        private readonly AvatarDescription avatar = AvatarDescription.CreateRandom();
        private readonly GamerPresence presence = new GamerPresence();

        internal SignedInGamer(string gamertag, bool isSignedInToLive)
        {
            this.gamertag = gamertag;
            this.isSignedInToLive = isSignedInToLive;
        }

        public string Gamertag
        {
            get { return gamertag; }
        }

        public bool IsSignedInToLive
        {
            get { return isSignedInToLive; }
        }

        /// <summary>
        /// False: a signed-in profile stays signed in until the game ends.
        /// </summary>
        public bool IsDisposed
        {
            get { return false; }
        }

        /// <summary>
        /// The profile's own avatar, the same each time.
        /// </summary>
        public AvatarDescription Avatar
        {
            get { return avatar; }
        }

        public GamerPresence Presence
        {
            get { return presence; }
        }

        /// <summary>
        /// Reads the gamer's profile; the caller disposes it.
        /// </summary>
        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    /// <summary>
    /// A gamer's profile. Its picture is a blank placeholder.
    /// </summary>
    public sealed class GamerProfile : IDisposable
    {
        private const int PictureSize = 64;

        private Texture2D gamerPicture;

        internal GamerProfile()
        {
        }

        /// <summary>
        /// A white 64x64 picture, made on the game's GraphicsDevice the first time it is asked for.
        /// </summary>
        public Texture2D GamerPicture
        {
            get
            {
                if (gamerPicture == null)
                {
                    Game game = GamerServicesComponent.CurrentGame;
                    Color[] pixels = new Color[PictureSize * PictureSize];

                    for (int i = 0; i < pixels.Length; i++)
                    {
                        pixels[i] = Color.White;
                    }

                    gamerPicture = new Texture2D(game.GraphicsDevice, PictureSize, PictureSize);
                    gamerPicture.SetData(pixels);
                }

                return gamerPicture;
            }
        }

        /// <summary>
        /// Releases the picture.
        /// </summary>
        public void Dispose()
        {
            if (gamerPicture != null)
            {
                gamerPicture.Dispose();
                gamerPicture = null;
            }
        }
    }

    /// <summary>
    /// What a gamer's friends see the gamer doing.
    /// </summary>
    public sealed class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    /// <summary>
    /// A presence mode; the game casts a number to it.
    /// </summary>
    public enum GamerPresenceMode
    {
    }

    /// <summary>
    /// What an avatar looks like.
    /// </summary>
    public sealed class AvatarDescription
    {
        private AvatarDescription()
        {
        }

        /// <summary>
        /// A new avatar description.
        /// </summary>
        public static AvatarDescription CreateRandom()
        {
            return new AvatarDescription();
        }
    }

    /// <summary>
    /// Draws an avatar. Avatar rendering is not rebuilt in this stand-in: there are no avatar
    /// models, so Draw draws nothing.
    /// </summary>
    public sealed class AvatarRenderer
    {
        public AvatarRenderer(AvatarDescription avatarDescription)
        {
            World = Matrix.Identity;
            View = Matrix.Identity;
            Projection = Matrix.Identity;
        }

        public Matrix World { get; set; }

        public Matrix View { get; set; }

        public Matrix Projection { get; set; }

        /// <summary>
        /// True: there is nothing to load.
        /// </summary>
        public bool IsLoaded
        {
            get { return true; }
        }

        /// <summary>
        /// Draws nothing (see the class summary).
        /// </summary>
        public void Draw(IList<Matrix> bones, AvatarExpression expression)
        {
        }
    }

    /// <summary>
    /// One of the avatar animations. Without animation data every pose is the skeleton's rest pose
    /// (identity bone transforms), but the position runs through the animation's length.
    /// </summary>
    public sealed class AvatarAnimation
    {
        /// <summary>
        /// The number of bones of the avatar skeleton.
        /// </summary>
        private const int BoneCount = 71;

        private readonly TimeSpan length;
        private readonly ReadOnlyCollection<Matrix> boneTransforms;
        private TimeSpan currentPosition;

        public AvatarAnimation(AvatarAnimationPreset animationPreset)
        {
            // Between 2 and 3.5 seconds, depending on the preset.
            length = TimeSpan.FromSeconds(2.0 + ((int)animationPreset % 4) * 0.5);

            Matrix[] bones = new Matrix[BoneCount];

            for (int i = 0; i < bones.Length; i++)
            {
                bones[i] = Matrix.Identity;
            }

            boneTransforms = new ReadOnlyCollection<Matrix>(bones);
        }

        /// <summary>
        /// How far the animation has played, from zero to its length.
        /// </summary>
        public TimeSpan CurrentPosition
        {
            get { return currentPosition; }
            set { currentPosition = value; }
        }

        public ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return boneTransforms; }
        }

        /// <summary>
        /// The face: neutral throughout.
        /// </summary>
        public AvatarExpression Expression
        {
            get { return new AvatarExpression(); }
        }

        /// <summary>
        /// Moves the position on by elapsedAnimationTime: past the end it wraps round when loop
        /// is set and stops at the end otherwise (and likewise at the start when moving back).
        /// </summary>
        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            long ticks = currentPosition.Ticks + elapsedAnimationTime.Ticks;

            if (loop)
            {
                ticks %= length.Ticks;

                if (ticks < 0)
                {
                    ticks += length.Ticks;
                }
            }
            else
            {
                ticks = Math.Max(0, Math.Min(ticks, length.Ticks));
            }

            currentPosition = TimeSpan.FromTicks(ticks);
        }
    }

    /// <summary>
    /// The avatar animations the game plays.
    /// </summary>
    public enum AvatarAnimationPreset
    {
        Stand0,
        Stand1,
        Stand2,
        Stand3,
        Stand4,
        Stand5,
        Stand6,
        Stand7,
        Clap,
        Celebrate,
        MaleIdleLookAround,
        MaleIdleShiftWeight,
        MaleYawn,
        MaleAngry,
        MaleConfused,
        MaleCry,
        MaleSurprised,
        FemaleIdleShiftWeight,
        FemaleAngry,
        FemaleConfused,
        FemaleCry,
    }

    /// <summary>
    /// An avatar's face: a plain value, neutral here.
    /// </summary>
    public struct AvatarExpression
    {
    }
}
