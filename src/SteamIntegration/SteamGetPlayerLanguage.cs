/*
 * A component whose Start method is empty, so it does nothing.
 */
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.SteamIntegration
{
    public class SteamGetPlayerLanguage : MonoBehaviour
    {
        void Start()
        {
        }
    }
}
