/*
 * Turns this object about its own up axis while a drag's y position lies between a quarter and 80%
 * of Screen.height. The handler is attached only while the component is enabled. A DeltaMove.x of
 * 10 with m_DegreePerMove 1 rotates the object by -10 degrees.
 */
using UnityEngine;

public class MasterHallController : CharController {

	public float m_DegreePerMove = 1.0f;
	
	void OnEnable()
	{
		FingerGestures.OnGestureEvent += FingerGestures_OnGestureEvent;
	}
	
	void OnDisable()
	{
		FingerGestures.OnGestureEvent -= FingerGestures_OnGestureEvent;
	}
	
	void FingerGestures_OnGestureEvent (Gesture gesture)
	{
		if(gesture is DragGesture)
		{
			if(gesture.Position.y > Screen.height / 4)
			{
				// 在区域内
				if(gesture.Position.y < Screen.height * 0.8 )
				{
					DragGesture dragGesture = gesture as DragGesture;
					Vector2 delMove =  dragGesture.DeltaMove;
					gameObject.transform.Rotate(gameObject.transform.up,-delMove.x * m_DegreePerMove);
				}							
			}				
		}
	}
	
	
}
