/*
 * One selectable line of a menu: it keeps its text, raises Selected when chosen, and each frame
 * eases a selection fade that Draw turns into a gentle pulse. The owning MenuScreen calls Update
 * and Draw with a flag saying whether this entry is the current one, and uses GetHeight to space
 * entries one font line apart.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;

namespace ButtonsGame
{
    /// <summary>
    /// Helper class represents a single entry in a MenuScreen. By default this
    /// just draws the entry text string, but it can be customized to display menu
    /// entries in different ways. This also provides an event that will be raised
    /// when the menu entry is selected.
    /// </summary>
    class MenuEntry
    {
        string text;
        /// <summary>
        /// Update keeps this between 0 and 1, and Draw scales the pulse by it.
        /// </summary>
        float selectionFade; // The amount of time an entry is shown as selected.

        public string Text
        {
            get 
            { 
                return text; 
            }
            set 
            { 
                text = value; 
            }
        }

        public event EventHandler<PlayerIndexEventArgs> Selected;

        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            // Nothing happens if no handler is attached; otherwise the index of the player who
            // chose the entry is passed on.
            if (Selected != null)
            {
                Selected(this, new PlayerIndexEventArgs(playerIndex));
            }
        }

        public MenuEntry(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Updates the state of the menu item.
        /// </summary>
        /// <param name="screen">Screen which this menu item is associated with.</param>
        /// <param name="isSelected">Boolean value to determine if this menu item is currently selected.</param>
        /// <param name="gameTime">Provides a snapshot of timing values</param>
        public virtual void Update(MenuScreen screen, bool isSelected, GameTime gameTime)
        {
            // When the menu selection changes, entries gradually fade between
            // their selected and deselected appearance, rather than instantly
            // popping to the new state.
            float fadeSpeed = (float)gameTime.ElapsedGameTime.TotalSeconds * 4;

            // fadeSpeed is four per second, so a full fade takes a quarter second; at 60 frames
            // per second each frame moves it by about 0.067, reaching the end in about 15 frames.
            if (isSelected)
                selectionFade = Math.Min(selectionFade + fadeSpeed, 1);
            else
                selectionFade = Math.Max(selectionFade - fadeSpeed, 0);
        }

        /// <summary>
        /// Draws the menu entry. This can be overridden to customize the appearance.
        /// </summary>
        /// <param name="screen">Screen which this menu item is associated with.</param>
        /// <param name="position">Position of the menu item.</param>
        /// <param name="isSelected">If the menu item is currently selected.</param>
        /// <param name="gameTime">Provides a snapshot of timing values</param>
        public virtual void Draw(MenuScreen screen, Vector2 position,
                                             bool isSelected, GameTime gameTime)
        {
            // Draw the selected entry in yellow, otherwise white.
            Color color = isSelected ? Color.Yellow : Color.White;

            double time = gameTime.TotalGameTime.TotalSeconds;

            // Ranges from 0 to 2 with a period of about 1.05 seconds (2π / 6).
            float pulsate = (float)Math.Sin(time * 6) + 1;

            // At full selection the scale swings between 1 and 1.1; an unselected entry whose fade
            // has reached 0 stays at exactly 1.
            float scale = 1 + pulsate * 0.05f * selectionFade;

            // Uses the screen's transition alpha so the entry fades in and out with its screen.
            color = color * (screen.TransitionAlpha / 255f);

            ScreenManager screenManager = screen.ScreenManager;
            SpriteBatch spriteBatch = screenManager.SpriteBatch;
            SpriteFont font = screenManager.Font;

            // With this origin the position marks the text's left edge and vertical middle, and
            // the scale grows around that point.
            Vector2 origin = new Vector2(0, font.LineSpacing / 2);

            spriteBatch.DrawString(font, text, position, color, 0,
                origin, scale, SpriteEffects.None, 0);
        }

        /// <summary>
        /// Queries how much space this menu entry requires.
        /// </summary>
        /// <param name="screen">Screen which this menu item is associated with.</param>
        /// <returns>Returns an integer that contains the height of the menu entry.</returns>
        public virtual int GetHeight(MenuScreen screen)
        {
            // One font line per entry, regardless of the text or of the scale applied while it
            // pulses.
            return screen.ScreenManager.Font.LineSpacing;
        }
    }
}
