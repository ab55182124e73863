/*
 * Plays one avatar animation at a time. Play switches to another animation from its start and,
 * for a short time, blends the bone transforms from the pose that was showing into the new
 * animation's, so the avatar does not jump from one pose to the next. Update advances the
 * animation, looping when asked, and the blend.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;

namespace ButtonsGame
{
    public class AvatarBlendedAnimation
    {
        /// <summary>
        /// How long a new animation takes to blend in.
        /// </summary>
        static readonly TimeSpan blendTime = TimeSpan.FromSeconds(0.25);

        AvatarAnimation currentAnimation;

        Matrix[] blendedTransforms;
        Matrix[] blendFromTransforms;
        TimeSpan blendElapsed;
        bool isBlending;

        public AvatarBlendedAnimation(AvatarAnimation animation)
        {
            currentAnimation = animation;
            blendedTransforms = new Matrix[animation.BoneTransforms.Count];
            animation.BoneTransforms.CopyTo(blendedTransforms, 0);
        }

        /// <summary>
        /// The pose to draw: the current animation's, blended with the previous pose while a
        /// blend lasts.
        /// </summary>
        public IList<Matrix> BoneTransforms
        {
            get { return blendedTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return currentAnimation.Expression; }
        }

        public void Play(AvatarAnimation animation)
        {
            blendFromTransforms = (Matrix[])blendedTransforms.Clone();
            blendElapsed = TimeSpan.Zero;
            isBlending = true;

            currentAnimation = animation;
            currentAnimation.CurrentPosition = TimeSpan.Zero;
        }

        public void Update(TimeSpan elapsedAnimationTime, bool loop)
        {
            currentAnimation.Update(elapsedAnimationTime, loop);
            IList<Matrix> target = currentAnimation.BoneTransforms;

            if (!isBlending)
            {
                target.CopyTo(blendedTransforms, 0);
                return;
            }

            blendElapsed += elapsedAnimationTime;
            float amount = MathHelper.Clamp((float)(blendElapsed.TotalSeconds / blendTime.TotalSeconds), 0, 1);

            for (int i = 0; i < blendedTransforms.Length; i++)
            {
                Vector3 fromScale, toScale, fromTranslation, toTranslation;
                Quaternion fromRotation, toRotation;

                blendFromTransforms[i].Decompose(out fromScale, out fromRotation, out fromTranslation);
                target[i].Decompose(out toScale, out toRotation, out toTranslation);

                blendedTransforms[i] = Matrix.CreateScale(Vector3.Lerp(fromScale, toScale, amount)) *
                                       Matrix.CreateFromQuaternion(Quaternion.Slerp(fromRotation, toRotation, amount)) *
                                       Matrix.CreateTranslation(Vector3.Lerp(fromTranslation, toTranslation, amount));
            }

            if (amount >= 1)
            {
                isBlending = false;
            }
        }
    }
}
