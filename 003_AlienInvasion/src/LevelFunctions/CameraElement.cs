/*
 * Holds one camera step as plain data: an action, a wait time in seconds, a scroll direction and
 * duration, and a track name. The constructor copies each argument into the field of the same
 * name.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AlienInvasion.LevelFunctions
{
    struct CameraElement
    {
        public CameraAction cameraAction;
        public double waitSeconds;
        public Vector2 scrollDirection;
        public float scrollDuration;
        public string playTrack;

        public CameraElement(CameraAction cameraAction, double waitSeconds, Vector2 scrollDirection, float scrollDuration, string playTrack)
        {
            this.cameraAction = cameraAction;
            this.waitSeconds = waitSeconds;
            this.scrollDirection = scrollDirection;
            this.scrollDuration = scrollDuration;
            this.playTrack = playTrack;
        }
    }
}
