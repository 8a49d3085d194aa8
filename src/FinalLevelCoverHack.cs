/*
 * Moves the main camera 15 units along x when HideStuff is called, and back to the origin on
 * HideStuff's counterpart or a level reset.
 */
using Assets.Scripts.Messages;
using UnityEngine;
using UnityEventAggregator;

public class FinalLevelCoverHack : MonoBehaviour, IListener<ResetLevelMessage>
{
	void Start()
	{
		EventAggregator.Register(this);
	}

	void OnDestroy()
	{
		EventAggregator.UnRegister(this);
	}

	public void HideStuff()
	{
		// z stays at -10 so the camera keeps the same depth in front of the scene.
		Camera.main.transform.position = new Vector3(15, 0, -10);
	}

	public void ShowStuff()
	{
		Camera.main.transform.position = new Vector3(0, 0, -10);
	}

	public void Handle(ResetLevelMessage message)
	{
		ShowStuff();
	}
}
