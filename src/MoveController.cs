/*
 * Turns sideways swipes into moveLeft and moveRight events. Once the pointer moves more than 50
 * pixels from its origin, the matching event fires once. The drag then ends until the next press.
 */
using UnityEngine;

public class MoveController : MonoBehaviour {
	
	public delegate void MoveLeft();
	public event MoveLeft moveLeft;

	public delegate void MoveRight();
	public event MoveRight moveRight;
	
	bool _isMouseDown = false;
	Vector2 _oldPos;
	
	float _dx = 0;
	float _dxInit=0;


	void Start () {
	
	}
	
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			_oldPos = (Vector2)Input.mousePosition;
			_isMouseDown = true;
		}
		if (Input.GetMouseButtonUp (0)) {
			_isMouseDown = false;
		}
		if (_isMouseDown) {
			Vector2 nowPos = (Vector2)Input.mousePosition;
			// A change of direction moves the origin, so only movement in one direction counts
			// toward the 50-pixel threshold.
			if(_dx*(nowPos.x-_oldPos.x)<0){
				_oldPos = (Vector2)Input.mousePosition;
			}
			_dx = nowPos.x - _oldPos.x;
			if(_dx>50f){
				if(moveRight!=null){
					moveRight();
				}
				print("printRight");
				_isMouseDown=false;
			}else if(_dx<-50f){
				if(moveLeft!=null){
					moveLeft();
				}
				print("printLeft");
				_isMouseDown=false;
			}
		}
	}
}
