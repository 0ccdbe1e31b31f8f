using UnityEngine;
using BelmeZa;

/// <summary>
/// Turns a quick press-drag-release into left or right swipe events. Vertical swipes are detected
/// but broadcast nothing.
/// </summary>
public class SwipeDetector : MonoBehaviour 
{
	private Vector3 fingerStartPos = Vector3.zero;
	private float fingerStartTime;
	private bool isSwipe;
	private float minSwipeDist = 50;
	private float maxSwipeTime = 0.5f;
	
	// Update is called once per frame
	void Update ()
	{		
		//Mouse button up, possible chance for a swipe
		if(Input.GetMouseButtonUp(0) && isSwipe) 
		{
			float swipeTime = Time.time - fingerStartTime;
			float swipeDist = (Input.mousePosition - fingerStartPos).magnitude;
			
			//Check if it matches the swipe requirements
			if(isSwipe &&  swipeTime < maxSwipeTime && swipeDist > minSwipeDist) 
			{
				//It's a swipe		        
				Vector2 direction = Input.mousePosition - fingerStartPos;
		        Vector2 swipeType = Vector2.zero;
				// Equal horizontal and vertical distances count as vertical.
				if( Mathf.Abs(direction.x) > Mathf.Abs(direction.y) ) 
				{
					// the swipe is horizontal:
					swipeType = Vector2.right * Mathf.Sign(direction.x);
				}
				else
				{
					// the swipe is vertical:
					swipeType = Vector2.up * Mathf.Sign(direction.y);
				}
				
				//Perform swipe action
				if( swipeType.x != 0.0f ) 
				{
					if( swipeType.x > 0.0f )
						Messenger.Broadcast(EventConstants.SWIPE_RIGHT);
					else
						Messenger.Broadcast(EventConstants.SWIPE_LEFT);
				}				
			}
			// Cleared on every release, so a slow or short drag needs a fresh press.
			isSwipe = false;
		}

        //Mouse button down, possible chance for a swipe
        if(Input.GetMouseButtonDown(0) && !isSwipe) 
		{
            isSwipe = true;
			fingerStartTime = Time.time;
			fingerStartPos = Input.mousePosition;
        }
    }
}
