/*
 * Pages through five tutorial images with horizontal swipes, sliding their parent with an iTween
 * value tween, and closes on Escape or on a forward swipe from the last page.
 */
using UnityEngine;

public class Teach : MonoBehaviour 
{
	public Transform TexsParent;
	public float CurrentPos;
	public int CurrentSelectID;
	public int TargetPos;
	public int ItemDistance = 800;
	private bool mIsMouseDown;
	private Vector2 mOldPos;
	private Vector2 mNewPos;
	
	void Start ()
	{
		
	}
	
	void Update ()
	{
		if(Input.GetMouseButtonDown(0))
		{
			mIsMouseDown = true;
			mOldPos = Input.mousePosition;
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			mIsMouseDown = false;
			mNewPos = Input.mousePosition;
			Debug.Log("mNewPos.x:"+mNewPos.x+" mOldPos.x:"+mOldPos.x);
			// A drag of more than 50 pixels to the right goes back a page, more than 50 to the
			// left goes forward, and shorter drags do nothing.
			if(mNewPos.x - mOldPos.x > 50f)
			{
				PreTex();
			}else if(mNewPos.x - mOldPos.x < -50f)
			{
				NextTex();
			}
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			HideTeach();
		}
	}
	
	private void PreTex()
	{
		if(CurrentSelectID >=1)
		{
			CurrentSelectID --;
			// Pages sit ItemDistance apart, so page 3 with the default 800 slides the parent to x
			// = -2400.
			TargetPos = -ItemDistance * CurrentSelectID;
			Slide();
		}
	}
	
	private void NextTex()
	{
		if(CurrentSelectID <4)
		{
			CurrentSelectID ++;
			TargetPos = -ItemDistance * CurrentSelectID;
			Slide();
		}else
		{
			// Closing from the last page goes through RoomUIManager so its open-window name is cleared too.
			RoomUIManager.Instance.UIBack();
		}
	}
	
	private void Slide()
	{
		CurrentPos = TexsParent.localPosition.x; 
		// Stopping the running value tween lets a quick second swipe restart from the current x
		// without two tweens competing; iTween calls ApplySlide by name on each step.
		iTween.Stop (gameObject, "value");
		iTween.ValueTo( gameObject , iTween.Hash(
												"time", 0.8f,
												"from", CurrentPos,
												"to", TargetPos, 
												"easetype", iTween.EaseType.easeInOutExpo ,
                                        		"onupdate", "ApplySlide" ));
	}
	
	private void ApplySlide(float position)
	{
		TexsParent.transform.localPosition = new Vector3( position, 0f, 0f );
	}
	
	private void HideTeach()
	{
		Destroy(gameObject);
	}
}
