/*
 * Stores one SaveData object as XML in GameData.xml inside a named storage container, and merges
 * stored progress into current progress. SaveGameData overwrites the file, and LoadGameData reads
 * it, first writing default data through SaveGameData when the file is missing.
 * CompareAndUpdateWithSave loads the stored copy and folds it into the caller's data. Errors are
 * written to Trace and swallowed, so callers get a default SaveData instead of an exception.
 */
using System;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace ButtonsGame
{
    public class SaveLoadManager 
    {
        // The name of the file on the StorageDevice.
        static string filename = "GameData.xml";
        /// <summary>
        /// This is the same string that Game passes when it creates its HighscoreComponent.
        /// </summary>
        static string containerName = "Buttons Save";
        

        /// <summary>
        /// Saves progress made in the game to the device.
        /// </summary>
        public static void SaveGameData(SaveData data,StorageDevice device)
        {

            // Open a storage container.
            try
            {
                // Any failure in opening the container, accessing the file or serialising lands in
                // the catch below, and the save is silently skipped.
                using (StorageContainer container = device.OpenContainer(containerName))
                {
                    // Combine the name of the container and file name.
                    string filePath = Path.Combine(container.Path, filename);

                    // Create or overwrite the save file.
                    using (FileStream stream = File.Open(filePath, FileMode.Create))
                    {
                        // Convert the object to XML data and put it in the stream.
                        XmlSerializer serializer = new XmlSerializer(typeof(SaveData));
                        // FileMode.Create truncates any existing file, so the file ends up holding
                        // only this serialisation.
                        serializer.Serialize(stream, data);
                        // Close the file.
                        stream.Close();
                    }

                    container.Dispose();
                }
            }
            // Catch any exception that occurs while saving, for example
            // when there is not enough space on the device.
            catch (Exception e)
            {
                // Report the error.
                Trace.WriteLine(string.Format("{0}", e.Message));
            }
        }

        /// <summary>
        /// Loads the progress made in the game on StorageDevice.
        /// </summary>
        public static SaveData LoadGameData(StorageDevice device)
        {
            // This default is returned when the container or file cannot be opened or read, or
            // when the XML does not deserialise.
            SaveData data = new SaveData();
            StorageContainer container = null;

          

            try
            {
                // Open a storage container
                container = device.OpenContainer(containerName);
                using (container)
                {
                    // Combine the name of the container and file name
                    string filePath = Path.Combine(container.Path, filename);

              

                    //Create the file if it doesn't exist
                    if (!File.Exists(filePath))
                    {
                        // SaveGameData opens its own container with the same name, so this one is
                        // disposed first and a new one is opened afterwards to read the freshly
                        // written defaults. If that save fails silently, the File.Open below
                        // throws and the caller still receives the defaults.
                        container.Dispose();
                        SaveGameData(data, device);
                        container = device.OpenContainer(containerName);
                        filePath = Path.Combine(container.Path, filename);
                      


                    }

                    // Open the file
                    using (FileStream stream = File.Open(filePath, FileMode.Open))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(SaveData));

                        // Read the data from the file
                        data = (SaveData)serializer.Deserialize(stream);

                        stream.Close();


                    }

                    container.Dispose();
                    return data;
                }
            }
            catch (Exception e)
            {
                // Report the error.
                Trace.WriteLine(string.Format("{0}", e.Message));
            }
            finally
            {
                // The container reopened after the first save is not the one the using block disposes.
                if (container != null)
                {
                    container.Dispose();
                }
            }

            return data;

        }

        /// <summary>
        /// Merges the device's stored progress into saveData and returns the result, without
        /// writing it back. On a device with no save file, the LoadGameData call creates one
        /// holding default data.
        /// </summary>
        public static SaveData CompareAndUpdateWithSave(SaveData saveData,StorageDevice device)
        {
            SaveData savedData = new SaveData();
            savedData = LoadGameData(device);

            // Challenge flags only move from No to Yes here: a Yes in either copy wins.
            if (savedData.Challenge1.Equals(ChallengeType.Yes))
                saveData.Challenge1 = ChallengeType.Yes;
             if (savedData.Challenge2.Equals(ChallengeType.Yes))
                saveData.Challenge2 = ChallengeType.Yes;
             if (savedData.Challenge3.Equals(ChallengeType.Yes))
                saveData.Challenge3 = ChallengeType.Yes;
             if (savedData.Challenge4.Equals(ChallengeType.Yes))
                saveData.Challenge4 = ChallengeType.Yes;
             if (savedData.Challenge5.Equals(ChallengeType.Yes))
                saveData.Challenge5 = ChallengeType.Yes;
             if (savedData.Challenge6.Equals(ChallengeType.Yes))
                saveData.Challenge6 = ChallengeType.Yes;
             if (savedData.Challenge7.Equals(ChallengeType.Yes))
                saveData.Challenge7 = ChallengeType.Yes;
             if (savedData.Challenge8.Equals(ChallengeType.Yes))
                saveData.Challenge8 = ChallengeType.Yes;
             if (savedData.Challenge9.Equals(ChallengeType.Yes))
                saveData.Challenge9 = ChallengeType.Yes;
             if (savedData.Challenge10.Equals(ChallengeType.Yes))
                saveData.Challenge10 = ChallengeType.Yes;
             if (savedData.Challenge11.Equals(ChallengeType.Yes))
                saveData.Challenge11 = ChallengeType.Yes;
             if (savedData.Challenge12.Equals(ChallengeType.Yes))
                saveData.Challenge12 = ChallengeType.Yes;
            

             // Each score and counter takes the larger of the two values, including TimesDied,
             // which is not summed. For example, a stored HighScore of 1200 against a current 900
             // returns 1200, and a stored TimesDied of 5 against a current 8 keeps 8.
             if (savedData.HighScore > saveData.HighScore)
                 saveData.HighScore = savedData.HighScore;

             if (savedData.GeneratedBackgroundButtons > saveData.GeneratedBackgroundButtons)
                 saveData.GeneratedBackgroundButtons = savedData.GeneratedBackgroundButtons;

             if (savedData.HighScoreBlackout > saveData.HighScoreBlackout)
                 saveData.HighScoreBlackout = savedData.HighScoreBlackout;

             if (savedData.HighScoreEasy > saveData.HighScoreEasy)
                 saveData.HighScoreEasy = savedData.HighScoreEasy;

             if (savedData.HighScoreHero > saveData.HighScoreHero)
                 saveData.HighScoreHero = savedData.HighScoreHero;

             if (savedData.HighScoreLegend > saveData.HighScoreLegend)
                 saveData.HighScoreLegend = savedData.HighScoreLegend;

             if (savedData.HighScoreNormal > saveData.HighScoreNormal)
                 saveData.HighScoreNormal = savedData.HighScoreNormal;

             if (savedData.HighScoreVisible > saveData.HighScoreVisible)
                 saveData.HighScoreVisible = savedData.HighScoreVisible;

             if (savedData.Level10Count > saveData.Level10Count)
                 saveData.Level10Count = savedData.Level10Count;

             if (savedData.Level20Count > saveData.Level20Count)
                 saveData.Level20Count = savedData.Level20Count;

             if (savedData.Level4Count > saveData.Level4Count)
                 saveData.Level4Count = savedData.Level4Count;
             if (savedData.Level5CountBlackout > saveData.Level5CountBlackout)
                 saveData.Level5CountBlackout = savedData.Level5CountBlackout;

             if (savedData.TimesDied > saveData.TimesDied)
                 saveData.TimesDied = savedData.TimesDied;

            

             return saveData;
        }


    }

}
