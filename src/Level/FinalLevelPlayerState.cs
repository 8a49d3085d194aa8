/*
 * Steps of the final level's ending sequence, from normal play through the ending text to fading
 * the final song.
 */
namespace Assets.Scripts.Level
{
    public enum FinalLevelPlayerState
    {
        Playing,
        MovingTowardsBottomDoor,
        MovingTowardsLevelCenter,
        ShowFinalLevelText,
        ReadingText,
        PlayerReadFinalLevelText,
        KilledScientist,
        GameOverMan,
        Stop,
        FadeFinalSong
    }
}
