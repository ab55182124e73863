/*
 * A sprite with a position, velocity, rotation and scale. DrawGameObject draws it only while it
 * is alive, centred on its position, rotated, scaled and tinted. Two scale effects: an inflate,
 * where a press pops the scale to a start value and each CheckInflate grows it back by a fixed
 * step, and a pulse, where each SetNextChangingScale moves the scale between a minimum and a
 * maximum and turns at either end.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ButtonsGame
{
    public class GameObject
    {
        public Texture2D sprite;
        public Vector2 position;
        public Vector2 velocity;
        public float rotation;
        public float rotationOffset;
        public float scale = 1.0f;
        public bool alive;
        public string type;
        public Color tintColor = Color.White;

        /// <summary>
        /// How much each CheckInflate grows the scale.
        /// </summary>
        const float inflateSpeed = 0.02f;
        float inflateScale;

        float minChangingScale;
        float maxChangingScale;
        bool scaleGrowing;

        public GameObject()
        {
        }

        public GameObject(Texture2D sprite)
        {
            this.sprite = sprite;
        }

        public GameObject(Texture2D sprite, Vector2 position, float scale, bool alive, string type)
        {
            this.sprite = sprite;
            this.position = position;
            this.scale = scale;
            this.alive = alive;
            this.type = type;
            inflateScale = scale;
        }

        public void DrawGameObject(SpriteBatch spriteBatch)
        {
            if (alive)
            {
                spriteBatch.Draw(sprite, position, null, tintColor, rotation,
                    new Vector2(sprite.Width / 2, sprite.Height / 2), scale, SpriteEffects.None, 0);
            }
        }

        /// <summary>
        /// Pops the scale to fromScale; CheckInflate then grows it back to toScale.
        /// </summary>
        public void InitializeInflateScale(float fromScale, float toScale)
        {
            scale = fromScale;
            inflateScale = toScale;
        }

        public void CheckInflate()
        {
            if (scale < inflateScale)
            {
                scale = MathHelper.Min(scale + inflateSpeed, inflateScale);
            }
        }

        /// <summary>
        /// Starts a pulse at minScale that SetNextChangingScale moves up to maxScale and back.
        /// </summary>
        public void InitializeChangingScale(float minScale, float maxScale)
        {
            minChangingScale = minScale;
            maxChangingScale = maxScale;
            scale = minScale;
            scaleGrowing = true;
        }

        public void SetNextChangingScale(float speed)
        {
            if (scaleGrowing)
            {
                scale += speed;

                if (scale >= maxChangingScale)
                {
                    scale = maxChangingScale;
                    scaleGrowing = false;
                }
            }
            else
            {
                scale -= speed;

                if (scale <= minChangingScale)
                {
                    scale = minChangingScale;
                    scaleGrowing = true;
                }
            }
        }
    }
}
