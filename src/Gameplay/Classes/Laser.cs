/*
 * Drives one shared laser beam through static state. SetUp finds the projectile, beam and
 * hit-point sprites by name, and SetStrike records where the beam lands while Active. MoveLaser is
 * given a start point and the elapsed time; it fades the beam and hit sprite in or out and
 * stretches the beam from the start to the strike point. SetUp must run before MoveLaser.
 */
using GarageGames.Torque.Core;
using GarageGames.Torque.Platform;
using GarageGames.Torque.Sim;
using GarageGames.Torque.T2D;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GarageGames.Torque.GameUtil;
using BreakLimit.Globals;

namespace BreakLimit.Gameplay.Classes
{
    public static class Laser
    {
        #region Variables

        public static T2DSceneObject LaserProjectile
        {
            get;
            set;
        }

        public static T2DSceneObject LaserGraphic
        {
            get;
            set;
        }

        public static T2DSceneObject LaserHit
        {
            get;
            set;
        }

        public static bool Active
        {
            get;
            set;
        }

        /// <summary>
        /// Vector2.Zero means there is no target: the beam will not fade in until a strike is set,
        /// and the strike is reset to zero once a fade-out completes.
        /// </summary>
        private static Vector2 Strike
        {
            get;
            set;
        }

        #endregion

        #region Methods

        public static void SetUp()
        {
            LaserProjectile = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("blaser");
            LaserGraphic = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("laserGraphic");
            LaserHit = TorqueObjectDatabase.Instance.FindObject<T2DSceneObject>("laserhit");
        }

        public static void SetStrike(Vector2 strike)
        {
            if (Active)
            {
                Strike = strike;
                SoundManager.Instance.PlaySound("BreakLimit", "laser_big");
            }
        }
        
        public static void MoveLaser(Vector2 start, float time)
        {
            if (Active && LaserGraphic.VisibilityLevel < 1 && Strike != Vector2.Zero)
            {
                // Opacity rises by four per unit of time, so a time of 0.05 takes it from 0 to
                // 0.2, and it is full after 0.25; fading out falls at the same rate.
                LaserGraphic.VisibilityLevel += time * 4;

                if (LaserGraphic.VisibilityLevel > 1)
                {
                    LaserGraphic.VisibilityLevel = 1;
                }
            }
            else if (!Active && LaserGraphic.VisibilityLevel > 0)
            {
                LaserGraphic.VisibilityLevel -= time * 4;

                if (LaserGraphic.VisibilityLevel < 0)
                {
                    LaserGraphic.VisibilityLevel = 0;
                    Strike = Vector2.Zero;
                }
            }

            if (LaserGraphic.VisibilityLevel > 0)
            {
                LaserHit.VisibilityLevel = LaserGraphic.VisibilityLevel;
                LaserHit.Position = Strike;

                // The beam's height becomes the start-to-strike distance and its centre the
                // midpoint. For example, start (0,0) and strike (0,10) give a height of 10 at
                // (0,5), rotated by the angle of the direction vector.
                Vector2 uvec = Strike - start;

                float distance = Vector2.Distance(start, Strike);

                float angle = Helper.AngleFromVector(uvec);

                LaserGraphic.Size = new Vector2(LaserGraphic.Size.X, distance);

                uvec = start + uvec / 2;

                LaserGraphic.Position = uvec;
                LaserGraphic.Rotation = angle;
            }
        }

        #endregion
    }
}
