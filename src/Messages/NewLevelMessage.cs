/*
 * Carries a level GameObject and a Name string as plain fields.
 */
using UnityEngine;

namespace Assets.Scripts.Messages
{
    public class NewLevelMessage
    {
        public GameObject Level;
        public string Name;
    }
}
