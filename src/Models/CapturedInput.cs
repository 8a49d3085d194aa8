/*
 * One keyframe sample: the time since recording began, the input velocity at that time, and the
 * object's position.
 */
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class CapturedInput
    {
        public float Time;
        public Vector2 Velocity;
        public Vector2 Position;

        public CapturedInput(float time, Vector2 velocity, Vector2 position)
        {
            this.Time = time;
            this.Velocity = velocity;
            Position = position;
        }
    }
}
