/*
 * Runs a three-card carousel. The child cards Card1 to Card3 sit in three fixed slots, whose local
 * positions and scales are recorded once. The left and right buttons rotate which card sits in
 * which slot. Each rotation asks every card's CardController to animate to its new slot and
 * updates the level label from the card in slot 0. It also hides the buttons until no card is
 * moving, and then Update shows them again.
 */
using UnityEngine;
using System;

public class CardManager : MonoBehaviour {
		
	private Vector3[] CardPositions = new Vector3[3];
	private Vector3[] CardScales = new Vector3[3];
	private GameObject[] CardObjects = new GameObject[3];
	
	private bool dispButtonFlag = false;
	private bool initFlag = false;
	
	// Use this for initialization
	void Start () {
		Init();
	}
	
	public void Init(){
		// Slot positions and scales are captured only on the first call, so later calls only
		// rewire and show the buttons.
		if(!initFlag){
			for(int i=0; i<3; i++){
				GameObject obj = Util.Find(this.gameObject,String.Format("Card{0}",i+1),true);
				if(obj != null){
					CardObjects[i] = obj;
					CardPositions[i] = obj.transform.localPosition;
					CardScales[i] = obj.transform.localScale;
				}
			}
			initFlag = true;
		}		
		SetDispButtonFlag(true);
		main.SetButtonMessage(Util.Find(this.gameObject,"btn_left",true), "OnButtonLeft", this.gameObject);
		main.SetButtonMessage(Util.Find(this.gameObject,"btn_right",true), "OnButtonRight", this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		if(!dispButtonFlag){
			if(CheckMove()){
				SetDispButtonFlag(true);
			}
		}
	}
	
	void OnEnable () {
		// OnEnable runs before Start on first activation, so PositionReset sets up the slots
		// through Init when needed.
		PositionReset();
		ChangeLvLabel();
	}
	
	void OnButtonRight(){
		if(!CheckMove()){
			return;
		}
		// Right rotation turns [A,B,C] into [C,A,B], so card A animates to slot 1's position and
		// scale.
		GameObject tmp = CardObjects[0];
		CardObjects[0] = CardObjects[2];
		CardObjects[2] = CardObjects[1];
		CardObjects[1] = tmp;
		
		ChangePosition();
		ChangeLvLabel();
		SetDispButtonFlag(false);
	}
	
	void OnButtonLeft(){
		if(!CheckMove()){
			return;
		}
		// Left rotation turns [A,B,C] into [B,C,A], so card A moves to slot 2.
		GameObject tmp = CardObjects[0];
		CardObjects[0] = CardObjects[1];
		CardObjects[1] = CardObjects[2];
		CardObjects[2] = tmp;
		
		ChangePosition();
		ChangeLvLabel();
		SetDispButtonFlag(false);
	}
	
	void ChangePosition(){
		for(int i=0; i<3; i++){
			if(CardObjects[i] != null){
				var cc = CardObjects[i].GetComponent<CardController>();
				if( cc == null ) cc = CardObjects[i].AddComponent<CardController>();
				cc.SetNewPositionAndScale(CardPositions[i],CardScales[i]);
			}
		}
	}
	
	void ChangeLvLabel(){
		if(CardObjects[0] == null){
			return;
		}
	GameObject cardFaceObj = Util.Find(CardObjects[0],"CardFace",true);
		if(cardFaceObj != null){
			CardFace cardFace = cardFaceObj.GetComponent<CardFace>();
			if(cardFace != null && cardFace.cardInfo != null){
				GameObject cardLv  = Util.Find(this.gameObject,"CardLv",true);			
				GameObject label = Util.Find(cardLv,"Label",true);
				
				// The label always shows the level of the card now in slot 0.
				label.GetComponent<UILabel>().text = cardFace.cardInfo.level.ToString();
			}
		}
	}
	
	/// <summary>
	/// Returns true only when no card is animating. A card without a CardController gets a new,
	/// idle one.
	/// </summary>
	bool CheckMove(){
		for(int i=0; i<3; i++){
			if(CardObjects[i] != null){
				var cc = CardObjects[i].GetComponent<CardController>();
				if( cc == null ) cc = CardObjects[i].AddComponent<CardController>();
				if(cc.IsMove()){
					return false;
				}
			}
		}
		return true;
	}
	
	void SetDispButtonFlag(bool flag){
		GameObject btnLeft  = Util.Find(this.gameObject,"btn_left",true);
		// 中央のカードがアクティブならば左ボタンのオブジェクトをアクティブに
		if(CardObjects[1].activeSelf){
				btnLeft.SetActive(flag);
		}else{
			btnLeft.SetActive(false);
		}
		
		GameObject btnRight = Util.Find(this.gameObject,"btn_right",true);
		// 右のカードがアクティブならば右ボタンのオブジェクトをアクティブに
		if(CardObjects[2].activeSelf){
			btnRight.SetActive(flag);
		}else{
			btnRight.SetActive(false);
		}
		// Update polls this flag and shows the buttons again once the cards have stopped.
		dispButtonFlag = flag;
	}
	
	void PositionReset(){
		if(!initFlag){
			Init();
		}
		for(int i=0; i<3; i++){
			GameObject obj = Util.Find(this.gameObject,String.Format("Card{0}",i+1),true);
			if(obj != null){
				CardObjects[i] = obj;
				obj.transform.localPosition = CardPositions[i];
				obj.transform.localScale = CardScales[i];
			}
		}
	}
}
