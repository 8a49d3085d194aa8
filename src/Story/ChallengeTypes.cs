/*
 * Challenge goals as bit flags, so they combine: CompleteWithClone | NoDeaths is 6.
 */
using System;

namespace Assets.Scripts.Story
{
    [Flags]
    public enum ChallengeTypes
    {
        None = 0,
        CompleteWithPlayer = 1 << 0,    // 1
        CompleteWithClone = 1 << 1,     // 2
        NoDeaths = 1 << 2,              // 4
    }
}
