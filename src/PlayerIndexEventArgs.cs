/*
 * Carries, read-only, which controller raised a menu event, so Selected and Accepted handlers can
 * act for that player.
 */
using System;
using Microsoft.Xna.Framework;

namespace ButtonsGame
{
    class PlayerIndexEventArgs : EventArgs
    {
        PlayerIndex playerIndex;
        public PlayerIndexEventArgs(PlayerIndex playerIndex)
        {
            this.playerIndex = playerIndex;
        }
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }
    }
}
