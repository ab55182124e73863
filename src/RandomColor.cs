/*
 * Produces a slowly drifting color. Each setNextColor call blends from one random color toward
 * another by a growing fraction, and once the fraction passes 1 the target becomes the new start
 * and a fresh random target is picked. getNextColor returns the latest blend.
 */
using System;
using Microsoft.Xna.Framework;

namespace ButtonsGame
{
    class RandomColor
    {
        Color foreColor = getRandomColor();
        Color backColor = getRandomColor();

        Color currentForeColor;

        float currentStep = 0;

        public void setNextColor(float speed)
        {
            // With speed 0.25 the fraction runs 0, 0.25, 0.5, 0.75, 1.0; the next call only
            // resets, so the color holds for that frame.
            if (currentStep <= 1)
            {
                currentForeColor = Color.Lerp(foreColor, backColor, currentStep);
                currentStep += speed;
            }
            else
            {
                currentStep = 0;
                foreColor = backColor;
                backColor = getRandomColor();
            }
        }

        public Color getNextColor()
        {
            return currentForeColor;
        }

        private static Color getRandomColor()
        {
            return new Color(
                (float)random.NextDouble(),
                (float)random.NextDouble(),
                (float)random.NextDouble()
            );
        }

        /// <summary>
        /// A single shared Random serves every instance, so instances created at the same moment do
        /// not repeat one time-seeded sequence.
        /// </summary>
        private static Random random = new Random();
    }
}
