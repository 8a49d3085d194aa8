/*
 * Empty component that is limited to one copy per GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager: MonoBehaviour
{
}
