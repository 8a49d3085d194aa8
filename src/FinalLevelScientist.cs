using System.Collections.Generic;
using Assets.Scripts.Extensions;
using Assets.Scripts.Level;
using Assets.Scripts.Messages;
using Assets.Scripts.Player;
using UnityEngine;
using UnityEngine.UI;
using UnityEventAggregator;

/// <summary>
/// Wanders within a box set by the first two patrol points, pausing at each stop, and shows speech
/// text once the player has read the final level text.
/// </summary>
public class FinalLevelScientist : MonoBehaviour, IListener<ResetLevelMessage>
{
	public PlayerDeath Death;
	public List<Vector3> PatrolPoints;

	private GameObject _message;
	private GameObject _lastMessage;
	private float _messageSpawnDelay;

	private readonly List<string> _messages = new List<string>
	{
		"scientist_final_1",
		"scientist_final_2",
		"scientist_final_3",
	};
	private string _previousMessage = string.Empty;

	public FinalLevelController LevelController;

	private Vector3 _dest;

	void Start()
	{
		// Starting at the current position makes the first Update pick a new destination straight
		// away.
		_dest = transform.localPosition;
		_message = Resources.Load<GameObject>("Prefabs/Objects/InLevelText");
		EventAggregator.Register(this);
	}

	void OnDestroy()
	{
		EventAggregator.UnRegister(this);
	}

	private float _delayTime = 1;

	void Update()
	{
		// Once dead, the scientist neither moves nor talks, and its latest speech text is removed
		// every frame.
		if (Death.IsDead)
		{
			if(_lastMessage) Destroy(_lastMessage);
			return;
		}
		_delayTime -= Time.deltaTime;
		_messageSpawnDelay -= Time.deltaTime;
		if (transform.localPosition == _dest)
		{
			// PatrolPoints needs at least two entries; only the first two are used.
			var firstpoint = this.PatrolPoints[0];
			var secondPoint = this.PatrolPoints[1];

			// The two-argument Vector3 sets z to 0. MoveTowards lands exactly on the target, so
			// the equality check above does fire.
			_dest = new Vector3(Random.Range(firstpoint.x, secondPoint.x), Random.Range(firstpoint.y, secondPoint.y));
			_delayTime = 1;
		}

		// Runs before the pause check, so speech continues while the scientist waits at a stop.
		SpawnMessage();

		if (_delayTime > 0) return;

		// Moves at 0.5 units per second, so a 2-unit leg takes 4 seconds after the 1-second pause.
		transform.localPosition = Vector3.MoveTowards(transform.localPosition, _dest, 0.5f * Time.deltaTime);
	}

	private void SpawnMessage()
	{
		// The delay starts at 0, so the first message appears one frame after the state reaches
		// PlayerReadFinalLevelText.
		if (!(_messageSpawnDelay < 0f) || LevelController.State < FinalLevelPlayerState.PlayerReadFinalLevelText)
		{
			return;
		}

		// Sets one message every 2 seconds. Only the newest is tracked in _lastMessage; older ones
		// stay parented to the scientist.
		_messageSpawnDelay = 2f;
		var messageText = _messages.Random(_previousMessage);
		_previousMessage = messageText;
		var go = Instantiate(_message);
		go.transform.position = transform.position;
		go.GetComponentInChildren<Text>().text = messageText;
		go.transform.SetParent(transform);
		_lastMessage = go;
	}

    public void Handle(ResetLevelMessage message)
    {
	    if (_lastMessage)
	    {
		    Destroy(_lastMessage);
	    }
    }
}
