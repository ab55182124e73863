/*
 * Runs parts of the game that need its device, content or audio, inside a live game started by
 * GameTest's harness. Each script either builds a part by hand and drives its Update with chosen
 * GameTime values, or plays a seeded game and reads private gameplay fields by reflection. Asserts
 * inside the script end the run with the failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace ButtonsGame.Tests
{
    /// <summary>Rules of parts that need the game's device, content or sound.</summary>
    public class InGameRuleTests : GameTest
    {
        [Fact]
        public void Particles_ExpireAtTheEndOfTheirLifetimeAndAreUsedAgain()
        {
            Run(Script());

            IEnumerable Script()
            {
                // Code before the first yield runs in the first frame, so this builds the part one
                // frame after the game has started.
                yield return null;
                ExplosionParticleSystem fire = new ExplosionParticleSystem(Game, 1);
                fire.Initialize();
                Particle[] particles = R.Get<Particle[]>(fire, "particles");
                Queue<Particle> free = R.Get<Queue<Particle>>(fire, "freeParticles");
                Func<int> live = () => particles.Count(p => p.Active);

                // One burst takes its particles from the free queue, so the active count plus the
                // queue length must always equal the array length.
                fire.AddParticles(new Vector2(640, 360), 1);
                int burst = live();
                Assert.InRange(burst, 20, 25);
                Assert.Equal(particles.Length - burst, free.Count);

                // Lifetimes are 0.5 to 1 s.
                fire.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.45)));
                Assert.Equal(burst, live());
                Assert.All(particles.Where(p => p.Active), p => Assert.NotEqual(new Vector2(640, 360), p.Position));
                // A further 0.6 s brings each particle's age to 1.05 s, past the 1 s longest
                // lifetime, so all go inactive and return to the queue.
                fire.Update(new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(0.6)));
                Assert.Equal(0, live());
                Assert.Equal(particles.Length, free.Count);

                // A second burst now works only from particles that were returned to the queue.
                fire.AddParticles(new Vector2(10, 10), 1);
                Assert.InRange(live(), 20, 25);
            }
        }

        [Fact]
        public void Music_ChangesTrack_NoneIsSilence_EndedTrackStartsAgain_Stops()
        {
            Run(Script());

            IEnumerable Script()
            {
                yield return null;
                MusicPlayer player = new MusicPlayer(Game);
                Func<Cue> music = () => R.Get<Cue>(player, "music");
                string[] tracks = Enumerable.Range(1, 5).Select(n => "musicTrack" + n).ToArray();

                // (Cues of one track share its sound, so a stopped cue is checked only while no
                // other cue plays its track.)
                player.ChangeMusic(MusicType.Track3);
                Cue third = music();
                Assert.Equal("musicTrack3", third.Name);
                Assert.True(third.IsPlaying);

                player.ChangeMusic(MusicType.Track2);
                Assert.True(third.IsStopped);
                Cue second = music();
                Assert.Equal("musicTrack2", second.Name);
                Assert.True(second.IsPlaying);

                // Stopping the cue from outside stands for a track that has ended; the next Update
                // must replace it with a fresh cue of the same track.
                second.Stop(AudioStopOptions.Immediate);
                player.Update(new GameTime());
                Assert.NotSame(second, music());
                Assert.Equal("musicTrack2", music().Name);
                Assert.True(music().IsPlaying);

                // None stops the current cue and leaves no cue at all.
                player.ChangeMusic(MusicType.None);
                Assert.True(second.IsStopped);
                Assert.Null(music());

                // Random must pick one of the five named tracks, checked against the list built
                // above.
                player.ChangeMusic(MusicType.Random);
                Assert.Contains(music().Name, tracks);
                Assert.True(music().IsPlaying);

                Cue last = music();
                player.StopMusic();
                Assert.True(last.IsStopped);
                Assert.Null(music());
            }
        }

        [Fact]
        public void Gameplay_TimeAllowedPerDifficulty()
        {
            // Seeded as Easy, which gives the 5 lives asserted below.
            Seed(new SaveData { Difficulty = DifficultyType.Easy });
            Run(Script());

            IEnumerable Script()
            {
                yield return ToGameplay();
                Assert.Equal(5, Lives);
                // Normal's 6 s is checked in PlayTests.
                foreach (var (difficulty, seconds) in new[] { (DifficultyType.Easy, 8), (DifficultyType.Hero, 4), (DifficultyType.Legend, 2) })
                {
                    // The difficulty is changed on the running game's save data, so it applies
                    // from the next player's turn.
                    PlayData.Difficulty = difficulty;
                    yield return UntilPlayersTurn();
                    int lives = Lives;
                    // At the start of the player's turn this holds the time of the computer's last
                    // press; running out of time costs a life and sets it again, so the difference
                    // is the time allowed. For Easy, 8 s to 8.2 s passes, with a real-time wait of
                    // up to 11 s.
                    TimeSpan computerPressed = R.Get<TimeSpan>(Gameplay, "buttonPressedTime");
                    yield return Until(() => Lives == lives - 1, "the time to run out on " + difficulty, seconds + 3);
                    TimeSpan allowed = R.Get<TimeSpan>(Gameplay, "buttonPressedTime") - computerPressed;
                    Assert.InRange(allowed.TotalSeconds, seconds, seconds + 0.2);
                }
            }
        }
    }
}
