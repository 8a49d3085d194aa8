/*
 * Carries the lines of a level message as a string list.
 */
using System.Collections.Generic;

namespace Assets.Scripts.Messages.Story
{
    public class ShowLevelMessageMessage
    {
        public List<string> LevelMessage;
    }
}
