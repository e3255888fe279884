/*
 * Turns this object about its own up axis from horizontal drags, but only inside the screen box
 * from 10% to 40% of the width and 20% to 70% of the height. The angle is -DeltaMove.x times
 * m_DegreePerMove, and the gesture handler is attached only while the component is enabled.
 */
using UnityEngine;

public class MasterMallController : CharController
{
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
			if(gesture.Position.y > Screen.height * 0.2)
			{
				// 在区域内
				if(gesture.Position.y < Screen.height * 0.7)
				{
					if(gesture.Position.x > Screen.width * 0.1)
					{
						if(gesture.Position.x < Screen.width * 0.4)
						{
							DragGesture dragGesture = gesture as DragGesture;
							Vector2 delMove =  dragGesture.DeltaMove;
							gameObject.transform.Rotate(gameObject.transform.up,-delMove.x * m_DegreePerMove);
						}
					}
				}							
			}				
		}
	}
}
