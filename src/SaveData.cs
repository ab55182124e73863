/*
 * Holds every value the game keeps between sessions: the overall high score, best scores per
 * difficulty and per mode, the option settings edited by the options menu, twelve challenge
 * states, level and death counters, and a count of generated background buttons. Each member is a
 * public read-write property and the class has a public parameterless constructor, so a
 * property-based serializer can create an instance and set each value.
 */
using System;

namespace ButtonsGame
{
    // This serializable class is used to save the game data
    public class SaveData
    {
        public int HighScore { get; set; }
        public DifficultyType Difficulty { get; set; }
        public ModeType Mode { get; set; }
        public AvatarType Avatar { get; set; }
        public AvatarPositionType AvatarPosition { get; set; }
        public MusicType Music { get; set; }
        public ControllerRumbleType ControllerRumble { get; set; }
        public ColorType BackgroundColor { get; set; }
        public ColorType BackMeshColor { get; set; }
        public ColorType FrontMeshColor { get; set; }
        public MeshType BackMeshType { get; set; }
        public MeshType FrontMeshType { get; set; }
        public ChallengeType Challenge1 { get; set; }
        public ChallengeType Challenge2 { get; set; }
        public ChallengeType Challenge3 { get; set; }
        public ChallengeType Challenge4 { get; set; }
        public ChallengeType Challenge5 { get; set; }
        public ChallengeType Challenge6 { get; set; }
        public ChallengeType Challenge7 { get; set; }
        public ChallengeType Challenge8 { get; set; }
        public ChallengeType Challenge9 { get; set; }
        public ChallengeType Challenge10 { get; set; }
        public ChallengeType Challenge11 { get; set; }
        public ChallengeType Challenge12 { get; set; }
        public int Level5CountBlackout { get; set; }
        public int Level10Count { get; set; }
        public int Level20Count { get; set; }
        public int HighScoreEasy { get; set; }
        public int HighScoreNormal { get; set; }
        public int HighScoreHero { get; set; }
        public int HighScoreLegend { get; set; }
        public int HighScoreVisible { get; set; }
        public int HighScoreBlackout { get; set; }
        public int TimesDied { get; set; }
        /// <summary>
        /// The only 64-bit counter; every other count is an int.
        /// </summary>
        public Int64 GeneratedBackgroundButtons { get; set; }
        public int Level4Count { get; set; }

        /// <summary>
        /// Sets nothing, so a new instance has every number at zero and every enum at its zero
        /// value.
        /// </summary>
        public SaveData()
        {
        }
    }
}
