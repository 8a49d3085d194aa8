/*
 * Holds the number of clones allowed, shared through one static field.
 */
namespace Assets.Scripts.Managers
{
    public static class LevelPropertiesManager
    {
        public static int ClonesAllowed;
    }
}
