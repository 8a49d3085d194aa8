/*
 * Fills this object with Amount copies of the Bokeh prefab at random positions and scales, once in
 * Start. It rebuilds the whole set each time a fade-out finishes.
 */
using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.Messages.Fade;
using Assets.Scripts.Models;
using UnityEngine;
using UnityEventAggregator;

namespace Assets.Scripts.UI.MainMenu
{
	public class BokehSpawner : MonoBehaviour, IListener<FadeEndMessage>
	{
		public GameObject Bokeh;
		public int Amount = 45;
		readonly List<GameObject> _bokehs = new List<GameObject>();

		void Start ()
		{
			SpawnBokeh();
			EventAggregator.Register(this);
		}

		void OnDestroy()
		{
			EventAggregator.UnRegister(this);
		}

		void SpawnBokeh()
		{
			// Destroys the previous batch first, so respawning replaces the bokehs instead of
			// adding more.
			_bokehs.ForEach(x => Destroy(x.gameObject));
			_bokehs.Clear();

			for (var i = 0; i < Amount; i++)
			{
				var bokeh = Instantiate(Bokeh);
				bokeh.transform.parent = transform;
				// Positions cover a local area 40 units wide and 20 high, centred on the spawner.
				bokeh.transform.localPosition = new Vector3(Random.Range(-20f, 20f), Random.Range(-10f, 10f));
				// Scales run from 0.1 to 7.5, a spread of 75 times between the smallest and
				// largest.
				var scale = Random.Range(0.1f, 7.5f);
				bokeh.transform.localScale = new Vector3(scale, scale);
				_bokehs.Add(bokeh);
			}
		}

		public void Handle(FadeEndMessage message)
		{
			// Fade-in endings are ignored, so a new layout only appears after a fade-out.
			if (message.FadeType == FadeType.Out)
			{
				SpawnBokeh();
			}
		}
	}
}
