/*
 * Stores a level's hint text, edited in a multi-line Inspector box.
 */
namespace Assets.Scripts.Level
{
    using UnityEngine;

    public class LevelHintText : MonoBehaviour
    {
        [TextArea]
        public string HintText;
    }
}
