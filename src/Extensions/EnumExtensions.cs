/*
 * Tests and combines enum flags by unboxing both values to int.
 */
namespace Assets.Scripts.Extensions
{
    public static class EnumExtensions
    {
        public static bool Has<T>(this System.Enum type, T value)
        {
            try
            {
                // Unboxing to int works only for int-based enums; others throw and give false.
                // E.g. 3 holding flag 2: 3 & 2 == 2, so true; a value of 0 is always contained.
                return (((int)(object)type & (int)(object)value) == (int)(object)value);
            }
            catch
            {
                return false;
            }
        }
        public static T Add<T>(this System.Enum type, T value)
        {
            try
            {
                // The int result is unboxed back to T, so T must have int as its underlying type.
                return (T)(object)((int)(object)type | (int)(object)value);
            }
            catch (System.Exception ex)
            {
                throw new System.ArgumentException(
                    string.Format("Could not append value from enumerated type '{0}'.",
                        typeof(T).Name
                        ), ex);
            }
        }
    }
}
