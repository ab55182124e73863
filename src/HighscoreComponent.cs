/*
 * The high-score table. It lives in a file of a container on the storage device, best first, at
 * most 100 places. setHighscoreDevice loads it from that device; SetNewScore enters a signed-in
 * gamer's score in order, saves the table and tells the HighscoresChanged callback; GetHighscores
 * copies it out. Global is the table the screens use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace ButtonsGame
{
    /// <summary>
    /// One place of the table.
    /// </summary>
    public class Highscore
    {
        public int Score { get; set; }
        public string Gamer { get; set; }
        public string Message { get; set; }
    }

    public class HighscoreComponent : GameComponent
    {
        const int maxHighscores = 100;
        static string filename = "Highscores.xml";

        public static HighscoreComponent Global { get; private set; }

        HighscoresChanged highscoresChanged;
        string containerName;
        StorageDevice device;
        List<Highscore> highscores = new List<Highscore>();

        public HighscoreComponent(Game game, HighscoresChanged highscoresChanged, string containerName)
            : base(game)
        {
            this.highscoresChanged = highscoresChanged;
            this.containerName = containerName;
            Global = this;
        }

        /// <summary>
        /// Loads the table from the container on device; later scores are saved there.
        /// </summary>
        public void setHighscoreDevice(StorageDevice device)
        {
            this.device = device;
            highscores = new List<Highscore>();

            try
            {
                using (StorageContainer container = device.OpenContainer(containerName))
                {
                    string filePath = Path.Combine(container.Path, filename);

                    if (File.Exists(filePath))
                    {
                        using (FileStream stream = File.Open(filePath, FileMode.Open))
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(List<Highscore>));
                            highscores = (List<Highscore>)serializer.Deserialize(stream);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("{0}", e.Message));
            }
        }

        /// <summary>
        /// Fills scores best first and returns how many places it holds.
        /// </summary>
        public int GetHighscores(Highscore[] scores)
        {
            int count = Math.Min(scores.Length, highscores.Count);
            highscores.CopyTo(0, scores, 0, count);
            return count;
        }

        /// <summary>
        /// Enters the score of the gamer signed in on player after the places that are as good,
        /// keeps the best 100 and saves the table.
        /// </summary>
        public void SetNewScore(PlayerIndex player, int score, string message)
        {
            Highscore highscore = new Highscore();
            highscore.Score = score;
            highscore.Gamer = Gamer.SignedInGamers[player].Gamertag;
            highscore.Message = message;

            int place = highscores.FindIndex(delegate(Highscore h) { return h.Score < score; });
            if (place < 0)
            {
                place = highscores.Count;
            }

            if (place >= maxHighscores)
            {
                return;
            }

            highscores.Insert(place, highscore);
            if (highscores.Count > maxHighscores)
            {
                highscores.RemoveAt(maxHighscores);
            }

            Save();

            if (highscoresChanged != null)
            {
                highscoresChanged(this, highscores[0]);
            }
        }

        void Save()
        {
            try
            {
                using (StorageContainer container = device.OpenContainer(containerName))
                {
                    string filePath = Path.Combine(container.Path, filename);

                    using (FileStream stream = File.Open(filePath, FileMode.Create))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(List<Highscore>));
                        serializer.Serialize(stream, highscores);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(string.Format("{0}", e.Message));
            }
        }
    }
}
