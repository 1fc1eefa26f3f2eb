/*
 * Coroutines that move a Transform from a start point to an end point with a smoothstep ease,
 * either over a fixed time or at a fixed speed. The other two methods work out start and end
 * points and hand them to the three-point Translation, which runs the loop and then calls
 * onComplete.
 */
using UnityEngine;
using System.Collections;

public class MoveObject : MonoBehaviour {
	public enum MoveType{
		Time,
		Speed
	}
	public static MoveObject use = null;
	void Awake(){
		if (use)
			return;
		use = this;
	}		
	public IEnumerator TranslateTo(Transform thisTransform, Vector3 endPos, float value, MoveType moveType,System.Action onComplete = null)
	{
		yield return Translation (thisTransform, thisTransform.position, endPos, value, moveType, onComplete);
	}
	public IEnumerator Translation(Transform thisTransform, Vector3 endPos, float value, MoveType moveType, System.Action onComplete = null)
	{
		yield return Translation (thisTransform, thisTransform.position, thisTransform.position + endPos, value, moveType, onComplete);	
	}

	public IEnumerator Translation(Transform thisTransform, Vector3 startPos, Vector3 endPos, float value, MoveType moveType, System.Action onComplete = null)
	{
		// In Time mode, value is a duration, so 2 gives a rate of 0.5. In Speed mode, value is
		// units per second over the distance, so a speed of 5 across 10 units also gives 0.5. A
		// zero distance gives an infinite rate.
		float rate = moveType == MoveType.Time ? 1.0f / value : 1.0f / Vector3.Distance (startPos, endPos) * value;
		float t = 0.0f;			
		while (t < 1.0) {
			t += Time.deltaTime * rate;
			thisTransform.position = Vector3.Lerp (startPos, endPos, Mathf.SmoothStep(0.0f, 1.0f, t));
			yield return null;
		}
		if(onComplete != null)
			onComplete();
	}
}
