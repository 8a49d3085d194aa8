/*
 * Moves the camera every frame along a small figure-eight path and tilts it by up to one degree.
 * Start disables the component when the saved config flag is off, so Update never runs.
 */
using Assets.Scripts.Managers;
using UnityEngine;

namespace Assets.Scripts.GUI
{
    public class CameraSway : MonoBehaviour
    {
        public float MoveDamper = 10f;
        public float SpeedDamper = 0.5f;

        /// <summary>
        ///     Called after all Awake methods of all Scripts have executed
        /// </summary>
        private void Start()
        {
            enabled = SaveGameManager.Instance.SaveData.Config.StupidCameraEffects;
        }

        /// <summary>
        ///     Called once every frame
        /// </summary>
        private void Update()
        {
            float time = Time.time * SpeedDamper;
            // The denominator runs from 2 to 4, so x stays between 0.5 and 1. With MoveDamper 10
            // the camera moves at most ±0.1 on x and about ±0.05 on y.
            float x = 2 / (3 - Mathf.Cos(2 * time));
            float xMoveDamped = x * Mathf.Cos(time);
            float yMoveDamped = x * Mathf.Sin(time * 2) / 2;
            // z is multiplied here and divided back below, which leaves the depth unchanged.
            float zMoveDamped = transform.position.z * MoveDamper;
            transform.position = new Vector3(xMoveDamped, yMoveDamped, zMoveDamped) / MoveDamper;

            transform.rotation = Quaternion.Euler(0, 0, Mathf.Cos(time));
        }
    }
}
