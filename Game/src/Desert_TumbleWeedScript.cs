/*
 * Moves a tumbleweed sprite across the screen in a loop, in local coordinates. Each pass waits a
 * random delay, then picks a side, a height from _yPositions and a duration. It places the sprite
 * at one edge, flips it to face its travel, and tweens it linearly to the mirrored edge. Enabling
 * starts the loop and disabling stops it.
 */
using UnityEngine;
using System.Collections;

public class Desert_TumbleWeedScript : MonoBehaviour 
{
	[SerializeField] Vector2 _rollTime = Vector2.zero;
	[SerializeField] Vector2 _rollDelay = Vector2.zero;
	int _startX = 330;
	[SerializeField] int[] _yPositions;
	UISprite _widget;
	Coroutine _rolling;
	private void OnEnable()
	{
		transform.SetLocalX(_startX);
		_widget = GetComponent<UISprite>();
		_rolling = StartCoroutine(TheySeeMeeRolling());
	}

	private void OnDisable()
	{
		if (_rolling != null)
		{
			StopCoroutine(_rolling);
			_rolling = null;
		}
	}

	IEnumerator TheySeeMeeRolling()
	{
		bool theyHating = true;
		while(theyHating)
		{
			yield return new WaitForSeconds(Random.Range(_rollDelay.x, _rollDelay.y));
			int direction = (Random.value > 0.5f) ? 1 : -1;
			// _yPositions must be non-empty; the integer Random.Range excludes its upper bound, so
			// every index is valid.
			int yPos = _yPositions[Random.Range(0, _yPositions.Length)];
			float rollTime = Random.Range(_rollTime.x, _rollTime.y);
			// With direction -1 and _startX 330, the sprite starts at (-330, y) and ends at (330,
			// y).
			Vector3 start = new Vector3(direction * _startX, yPos);
			Vector3 end = new Vector3(direction * -_startX, yPos);
			_widget.flip = (direction == 1) ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;
			transform.localPosition = start;
			iTween.MoveTo(gameObject, iTween.Hash("position", end, "islocal", true, "time", rollTime, "easetype", iTween.EaseType.linear));
			// Waiting the tween's duration lets the next delay begin only after the crossing ends.
			yield return new WaitForSeconds(rollTime);

		}
	}
}
