using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class InputManager : MonoBehaviour 
{
	public bool isMouseDown = false;
	private static Dictionary<string, int> gk;
	

	void OnApplicationFocus(bool  focusStatus)
	{
			// Resets any button left shrunk by a press that was interrupted when focus changed.
			transform.localScale = new Vector3(1, 1, 1);
			isMouseDown = false;
			Vars.CanClick = true;
	}

	// This event happens when an user clicks inside the button, and he hasn't came from any other button press.
	public void OnMouseDown( dfControl control, dfMouseEventArgs mouseEvent )
	{
			if (!Vars.CanClick)
					return;
			
			isMouseDown = true;

			//xu ly scale
			transform.localScale = new Vector3(1, 1, 1);
			Vector3 scale = transform.localScale;
			transform.localScale = scale * 0.8f;
	}
	
	// This event happens when user releases mouse button, while it was previously pressed
	public void OnMouseUp( dfControl control, dfMouseEventArgs mouseEvent)
	{
		
		
			if (isMouseDown)
			{
				isMouseDown = false;
				// Scale is restored immediately; the click action runs at once inside the
				// coroutine, and CanClick is reopened after 0.5 seconds.
				StartCoroutine(IeDoClick());
				transform.localScale = new Vector3(1, 1, 1);
			}
	}

		private IEnumerator IeDoClick()
		{
			// Dispatch depends on the GameObject name, so renaming a button silently disables its
			// action.
			switch (transform.name) {
			case "Facebook":
					SocialController.Instance.FBPostScreenshot();
				break;
			case "PlayCenter":
			case "GameCenter":
					GameCenter.Instance.ShowLeaderBoard();
					break;
			case "MoreGame":
				Util.OpenMoreGame ();
				break;
			}
		
	yield return new WaitForSeconds(0.5f);
	Vars.CanClick = true;
		}
}
