/*
 * Drives a single decorative bokeh sprite. In Start it picks a random pastel tint and random sway
 * settings. In Update it floats the sprite around its starting local position on two sine waves.
 */
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using UnityEngine;

namespace Assets.Scripts.UI.MainMenu
{
	public class Bokeh : MonoBehaviour
	{
		private Vector3 _initialPosition;
		private float _xSwayOffset;
		private float _ySwayOffset;
		private float _swaySpeed;
		private float _swayAmount;

		// Use this for initialization
		void Start()
		{
			var colors = new List<Color>
			{
				new Color32(168, 230, 207, 64),
				new Color32(220, 237, 193, 64),
				new Color32(255, 211, 182, 64),
				new Color32(255, 170, 165, 64),
				new Color32(255, 139, 148, 64),
			};

			// Each base colour has alpha 64 of 255, about 25% opacity.
			var color = colors.Random().Randomize(0);
			GetComponent<SpriteRenderer>().color = color;
			_initialPosition = transform.localPosition;
			// These random phase offsets keep the x and y motion, and separate bokehs, out of
			// sync.
			_xSwayOffset = Random.Range(0f, 10f);
			_ySwayOffset = Random.Range(0f, 10f);
			_swaySpeed = Random.Range(0.01f, 0.75f);
			_swayAmount = Random.Range(0.1f, 2);
		}

		void Update()
		{
			// Each axis stays within ±_swayAmount of the start position, so an amount of 2 gives
			// up to ±2 units. A speed of 0.5 gives a period of 2π/0.5, about 12.6 seconds.
			transform.localPosition = _initialPosition + new Vector3(
				Mathf.Sin((_xSwayOffset + Time.fixedTime) * _swaySpeed) * _swayAmount,
				Mathf.Sin((_ySwayOffset + Time.fixedTime) * _swaySpeed) * _swayAmount);
		}
	}
}
