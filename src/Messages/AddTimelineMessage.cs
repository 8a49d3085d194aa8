/*
 * Carries timelines; KeyboardInput sends every player's timeline when a clone is made.
 */
using Assets.Scripts.Models;

namespace Assets.Scripts.Messages
{
    public class AddTimelineMessage
    {
        public Timeline[] Timelines;

        public AddTimelineMessage(Timeline[] timelines)
        {
            Timelines = timelines;
        }
    }
}
