/*
 * Stand-in for XNA's video playback, which MonoGame DesktopGL lacks (its Video and
 * VideoPlayer throw NotImplementedException). These types shadow MonoGame's: a Video is
 * loaded from a small placeholder .xnb holding width, height and duration, and the player
 * shows a black frame of that size until the duration has passed.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Media
{
    public sealed class Video
    {
        internal Video(GraphicsDevice graphicsDevice, int width, int height, TimeSpan duration)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            Duration = duration;
        }

        internal GraphicsDevice GraphicsDevice { get; private set; }

        public TimeSpan Duration { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }
    }

    public sealed class VideoPlayer
    {
        private readonly Stopwatch clock = new Stopwatch();
        private Video video;
        private Texture2D frame;

        public MediaState State
        {
            get
            {
                if (video == null || clock.Elapsed >= video.Duration)
                    return MediaState.Stopped;
                return MediaState.Playing;
            }
        }

        public void Play(Video video)
        {
            this.video = video;
            clock.Restart();
        }

        public Texture2D GetTexture()
        {
            if (frame == null || frame.Width != video.Width || frame.Height != video.Height)
            {
                frame = new Texture2D(video.GraphicsDevice, video.Width, video.Height);
                Color[] black = new Color[video.Width * video.Height];
                for (int i = 0; i < black.Length; i++)
                    black[i] = Color.Black;
                frame.SetData(black);
            }
            return frame;
        }
    }
}

namespace ButtonsGame
{
    /// <summary>
    /// Reads the placeholder video .xnb: width, height and duration in milliseconds (Int32 each).
    /// </summary>
    public sealed class VideoReader : ContentTypeReader<Microsoft.Xna.Framework.Media.Video>
    {
        protected override Microsoft.Xna.Framework.Media.Video Read(ContentReader input,
            Microsoft.Xna.Framework.Media.Video existingInstance)
        {
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            int durationMs = input.ReadInt32();

            IGraphicsDeviceService graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider
                .GetService(typeof(IGraphicsDeviceService));

            return new Microsoft.Xna.Framework.Media.Video(graphics.GraphicsDevice, width, height,
                TimeSpan.FromMilliseconds(durationMs));
        }
    }
}
