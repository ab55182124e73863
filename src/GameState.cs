/*
 * Declares the enumerations shared across the game for screen transitions, play mode, difficulty,
 * avatar and colour choice, mesh, storage prompting, rumble, avatar side, challenge completion and
 * music track, plus the delegate type for high-score change notifications.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;


namespace ButtonsGame
{
    public enum ScreenState
    {
        TransitionOn,
        Active,
        TransitionOff,
        Hidden,
    }

    public enum ModeType
    {
        Visible,
        Blackout,
    }

    public enum DifficultyType
    {
        Normal,
        Hero,
        Legend,
        Easy,
    }


    public enum  AvatarType
    {
        MyAvatar,
        Random,
    }

    /// <summary>
    /// Random is the zero value here and in MeshType and MusicType, so an unassigned field of these
    /// types reads as Random.
    /// </summary>
    public enum ColorType
    {
        Random,
        White,
        Black,
        Gray,
        Yellow,
        Orange,
        Red,
        Pink,
        Purple,
        Blue,
        Green, 
        Teal,
        Brown,
    }

    public enum MeshType
    {
        Random,
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        Type6,
        None,
    }

    public enum StorageDeviceSelectorEventResponse
    {
        None,
        Prompt,
        Force
    }

    public enum ControllerRumbleType
    {
        Low,
        High,
        Off
    }

    public enum AvatarPositionType
    {
        Right,
        Left
    }

    /// <summary>
    /// No is the zero value, so an unassigned field reads as No; CompareAndUpdateWithSave keeps Yes
    /// once either copy has it.
    /// </summary>
    public enum ChallengeType
    {
        No,
        Yes
    }

    public enum MusicType
    {
        Random,
        Track1,
        Track2,
        Track3,
        Track4,
        Track5,
        None
    }

    public delegate void HighscoresChanged(HighscoreComponent sender, Highscore highestScore);
}
