/*
 * An ordered list of input keyframes, seeded with one at time zero at the spawn point; GetVelocity
 * looks up the keyframe in force at a given time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Models
{
    public class Timeline
    {
        public List<CapturedInput> Keyframes;

        public Timeline(Vector2 spawnPosition)
        {
            Keyframes = new List<CapturedInput> { new CapturedInput(0, Vector2.zero, spawnPosition) };
        }

        public void AddKeyframe(float time, Vector2 velocity, Vector2 position)
        {
            Keyframes.Add(new CapturedInput(time, velocity, position));
        }

        public CapturedInput GetVelocity(float time)
        {
            // Returns the last keyframe whose time is not after the query, assuming ascending
            // times; e.g. keys at 0, 0.05 and 0.1 give the 0.05 key for a query of 0.07.
            CapturedInput latestKey = Keyframes.First();
            for (var i = 0; i < Keyframes.Count; i++)
            {
                var key = Keyframes[i];
                if (time < key.Time)
                    break;

                latestKey = key;
            }

            return latestKey;
        }
    }
}
