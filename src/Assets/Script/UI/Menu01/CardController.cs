/*
 * Animates a card's local position and scale to target values over 0.2 seconds, using linear
 * interpolation each frame. SetNewPositionAndScale sets both targets and restarts the shared
 * timer. IsMove reports whether an animation is still running on an active object.
 */
using UnityEngine;

public class CardController : MonoBehaviour {
	private Vector3 oldPosition;
	private Vector3 newPosition;
	private Vector3 oldScale;
	private Vector3 newScale;
	
	private bool isChangePos;
	private bool isChangeScale;
	
	private float nowTime;
	private float moveTime = 0.2f;
	
	// Use this for initialization
	void Start () {
		oldPosition = newPosition = oldScale = newScale = Vector3.zero;
		isChangePos = false;
		isChangeScale = false;
		nowTime = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if(IsMove()){
			nowTime += Time.deltaTime;
			if(nowTime >= moveTime) nowTime = moveTime;
			if(isChangePos){
				// The fraction runs from 0 to 1; after 0.1 s it is 0.5, which places the card
				// halfway.
				Vector3 p = Vector3.Lerp(oldPosition, newPosition, nowTime/moveTime);
				this.transform.localPosition = p;
			}
			if(isChangeScale){
				Vector3 s = Vector3.Lerp(oldScale, newScale, nowTime/moveTime);
				this.transform.localScale = s;
			}
			// Exact equality works here because nowTime was clamped to moveTime above.
			if(nowTime == moveTime){
				isChangePos = false;
				isChangeScale = false;
			}
		}
	}
	
	public bool IsMove(){
		if(this.gameObject.activeSelf && (isChangePos || isChangeScale)){
			return true;
		}
		return false;
	}
	
	public void SetNewPos(Vector3 pos){
		if(this.transform.localPosition != pos){
			// A new target given mid-move starts from the card's current, partly moved position.
			oldPosition = this.transform.localPosition;
			newPosition = pos;
			isChangePos = true;
		}
	}
	
	public void SetNewScale(Vector3 scale){
		if(this.transform.localScale != scale){
			oldScale = this.transform.localScale;
			newScale = scale;
			isChangeScale = true;
		}
	}
	
	public void SetNewPositionAndScale(Vector3 pos, Vector3 scale){
		SetNewPos(pos);
		SetNewScale(scale);
		nowTime = 0;
	}
}
