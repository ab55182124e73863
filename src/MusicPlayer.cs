/*
 * Plays the background music loop from the game's sound bank. It starts a random track when it is
 * added to the game; ChangeMusic stops what plays and plays the chosen track (Random picks one of
 * the five tracks, None is silence); a track that ends starts again, Random picking anew; StopMusic
 * stops it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace ButtonsGame
{
    public class MusicPlayer : GameComponent
    {
        Game game;
        Cue music;
        MusicType musicType;

        public MusicPlayer(Game game)
            : base(game)
        {
            this.game = game;
        }

        public override void Initialize()
        {
            ChangeMusic(MusicType.Random);

            base.Initialize();
        }

        public override void Update(GameTime gameTime)
        {
            if (music != null && music.IsStopped)
            {
                PlayTrack();
            }

            base.Update(gameTime);
        }

        public void ChangeMusic(MusicType type)
        {
            StopMusic();
            musicType = type;
            PlayTrack();
        }

        public void StopMusic()
        {
            if (music != null)
            {
                music.Stop(AudioStopOptions.Immediate);
                music = null;
            }
        }

        void PlayTrack()
        {
            MusicType track = musicType;

            if (track == MusicType.Random)
            {
                track = (MusicType)GameplayScreen.Random.Next((int)MusicType.Track1, (int)MusicType.Track5 + 1);
            }

            if (track == MusicType.None)
            {
                music = null;
                return;
            }

            music = game.soundBank.GetCue("musicTrack" + (int)track);
            music.Play();
        }
    }
}
