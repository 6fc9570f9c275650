/*
 * Turns this object around the world up axis while the pointer is dragged sideways, easing the
 * turn toward the drag distance. A press that starts inside the screen band yAre does not start a
 * drag. That band covers y from 0 to 100, or to 200 on screens wider than 1500 pixels. Each frame,
 * _dxInit moves the fraction _ease of the way toward _dx, and the turn is scaled by that step.
 */
using UnityEngine;

public class MouseLook_ease : MonoBehaviour {
	bool _isMouseDown = false;
	Vector2 currentPos = new Vector2 (0, 0);
	Vector2 _oldPos;

	float _dx = 0;
	public float speed = 7f;
	float _dxInit=0;

	float _dy;
	float _dyInit=0;

	float _minAngleY=-0.6f;
	float _maxAngleY=0.6f;

	public float _ease=0.1f;

	public int maxTimeout = 1;
	int timeout=0;
	bool _isCameraUp=false;
	bool _isCameraDown=false;
	float _minUpY=0.4f;
	Vector2 yAre=new Vector2(0,100);
	void Start(){
		if (Screen.width > 1500) {
			yAre.y = 200;
		}
	}
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			if(((Input.mousePosition.y>yAre.x)&&(Input.mousePosition.y<yAre.y))){
				
			}else {
				_oldPos = (Vector2)Input.mousePosition;
				_isMouseDown = true;
			}
		}
		if (Input.GetMouseButtonUp (0)) {
			_isMouseDown = false;
		}
		if (_isMouseDown ) {
			Vector2 nowPos = (Vector2)Input.mousePosition;
			// Dragging back the other way moves the origin to the current point, so the turn
			// reverses at once instead of unwinding.
			if(_dx*(nowPos.x-_oldPos.x)<0){
				_oldPos = (Vector2)Input.mousePosition;
			}
			_dx = nowPos.x - _oldPos.x;

			// When the pointer stays still for maxTimeout frames, the origin moves to it, so _dx
			// drops to 0 on the next frame and the turning stops.
			if(timeout<maxTimeout){
				if(currentPos==nowPos){
					timeout+=1;
				}else{
					timeout=0;
				}
			}else{
				_oldPos=nowPos;
				timeout=0;
			}
			currentPos=nowPos;
		}

		// With _dx = 100 and _ease = 0.1, the steps are 10, 9, 8.1 and so on, so turning slows as
		// _dxInit nears _dx. It resets to 0 once it stops being smaller.
		if (Mathf.Abs (_dxInit) < Mathf.Abs (_dx)) {
			float _dxDelta = (_dx - _dxInit) * _ease;
			transform.RotateAround (transform.position, Vector3.up, Time.deltaTime * _dxDelta * speed);
			_dxInit += _dxDelta;
		} else {
			_dxInit=0;
		}

		if (Mathf.Abs (_dyInit) < Mathf.Abs (_dy)) {
			if(Mathf.Abs(transform.up.y)>=_minUpY){
				cameraRotate ();
			}else if (Mathf.Abs(transform.up.y)<_minUpY){
				if(_dy-_dyInit>0f){
					_isCameraUp=true;
				}
				if(_dy-_dyInit<0f){
					_isCameraDown=true;
				}
			}
			if(_isCameraUp && _dy-_dyInit<0f){
				cameraRotate ();
				if(Mathf.Abs(transform.up.y)>_minUpY+0.1){
					_isCameraUp=false;
					_isCameraDown=false;
				}
			}
			if(_isCameraDown && _dy-_dyInit>0f){
				cameraRotate ();
				if(Mathf.Abs(transform.up.y)>_minUpY+0.1){
					_isCameraUp=false;
					_isCameraDown=false;
				}
			}
		} else {
			_dyInit = 0;
		}
	}

	/// <summary>
	/// Same easing as the sideways turn, but tilts about the local right axis; the minus sign flips
	/// the direction of the tilt.
	/// </summary>
	void cameraRotate() {
		float _dyDelta = (_dy-_dyInit)*_ease;
		transform.Rotate (Vector3.right, Time.deltaTime * _dyDelta * speed*-1f);
		_dyInit+=_dyDelta;
	}
}
