/*
 * Moves its object every frame to the mouse's world position, rounded with RoundTo(0.5f), at depth
 * 5.
 */
using Assets.Scripts.Extensions;
using UnityEngine;

namespace Assets.Scripts.MapEditor
{
    public class FollowMouse : MonoBehaviour
    {
        private void Update()
        {
            var position = Camera.main.ScreenToWorldPoint(Input.mousePosition).RoundTo(0.5f);
            position.z = 5;
            transform.position = position;
        }
    }
}
