namespace Assets.Scripts.Extensions
{
    using UnityEngine;

    public static class MathExtensions
    {
        /// <summary>
        /// Each axis to the nearest multiple of step.
        /// </summary>
        public static Vector3 RoundTo(this Vector3 value, float step)
        {
            return new Vector3(Mathf.Round(value.x / step) * step, Mathf.Round(value.y / step) * step, Mathf.Round(value.z / step) * step);
        }

        public static float MoveTowards(this float current, float target, float maxDelta)
        {
            return Mathf.MoveTowards(current, target, maxDelta);
        }

        /// <summary>
        /// Moves each colour channel by up to amount either way; alpha is kept.
        /// </summary>
        public static Color Randomize(this Color color, float amount)
        {
            return new Color(
                color.r + Random.Range(-amount, amount),
                color.g + Random.Range(-amount, amount),
                color.b + Random.Range(-amount, amount),
                color.a);
        }
    }
}
