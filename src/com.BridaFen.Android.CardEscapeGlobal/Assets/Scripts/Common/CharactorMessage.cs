/*
 * Shows a character's speech bubble, a label and a background switched on and off together, filled
 * from master-data messages grouped by category. SetCharactorId rebuilds the grouping only when
 * the character type changes, then hides the bubble and restarts a timer. While the bubble is
 * hidden, Update shows a new message once showTime seconds pass, and touching the character shows
 * one at once. The message is a weighted random pick from categories 1, 2 and 4, with one
 * weighting for users below the rookie level and another for everyone else. Init is lazy and
 * guarded, so every entry point calls it first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharactorMessage : MonoBehaviour {
    #region "変数"
	/// <summary>
	/// Seconds the bubble stays hidden before Update shows a message.
	/// </summary>
	private	const float					showTime				    = 4.0f;
    private UILabel	                    label;
	private	GameObject				    background;
	
	/// <summary>
	/// Messages of the current character type keyed by category; bufCharactorType records which
	/// type is loaded, and 0 means none.
	/// </summary>
	private	Dictionary<int, List<MasterDBCharactorMessage.Row>>	messageList;
	private	int					        bufCharactorType;
	private	System.Random			    rand;

	private	float					    time;
	private	bool					    isShowed;
	private bool                        isInit;
    #endregion

    #region "Unity関数"
	void Update () {
		if ( isShowed == false ){
			time	+= Time.deltaTime;
			if ( time >= showTime ) {
				SetNewMessage( true );
			}
		}
	}
	
	void Start () {
	    Init();
	}

	/// <summary>
	/// If the "Label" child is missing, this returns without setting isInit, so the next call tries
	/// again and SetNewMessage bails out on the null label. isShowed starts true, so Update stays
	/// idle until SetCharactorId arms the timer.
	/// </summary>
	private	void Init() {
		if ( isInit )
		    return;
		
		GameObject obj      = Util.Find( gameObject, "Label", false );
        if ( obj == null )
		    return;
		
		label               = obj.GetComponent<UILabel>();
		if ( label == null )
            label           = obj.AddComponent<UILabel>();
		background			= Util.Find( gameObject, "background", false );
		
		messageList			= new Dictionary<int, List<MasterDBCharactorMessage.Row>>();
		bufCharactorType	= 0;
		rand				= new System.Random();
		
		time				= 0.0f;
		isShowed			= true;
		
		isInit				= true;
	}
	
	public	void	SetCharactorId( int charactorId )
	{
	    Init();
		
		MasterDB.CardCharacter character	= MasterDB.GetCharacterById( charactorId );
		// An unknown character clears the messages, so later picks return empty and the bubble is
		// hidden.
		if ( character == null )
		{
			messageList.Clear();
			bufCharactorType	= 0;
		}
		else if ( bufCharactorType != character.character_type )
		{
			messageList.Clear();
			List<MasterDBCharactorMessage.Row> rows = MasterDBCharactorMessage.ByCharactorType( character.character_type );
			// Groups the rows by category, keeping master order within each group; a list exists
			// only once a row is added to it.
			foreach( MasterDBCharactorMessage.Row row in rows )
			{
				List<MasterDBCharactorMessage.Row> msgRows	= null;
				if ( messageList.TryGetValue( row.category, out msgRows ) == false )
				{
					msgRows		= new List<MasterDBCharactorMessage.Row>();
					messageList.Add( row.category, msgRows );
				}
				
				msgRows.Add( row );
			}
			
			bufCharactorType	= character.character_type;
		}
		
		SetNewMessage();
	}

	private	void	SetNewMessage( bool isTouch = false ){
		Init();
		
		if ( label == null )
			return;
		
		// A call without touch hides the bubble and arms the timer; Update later makes the touch
		// call after showTime.
		if ( isTouch == false ) {
			SetObjectActive( false );
			isShowed	= false;
			time		= 0.0f;
			return;
		}
		
		SetObjectActive( true );
		isShowed		= true;
		
		string message	= GetMessage( isTouch );
		// An empty result, such as a missing category, hides the bubble instead of showing a blank
		// one.
		if ( string.IsNullOrEmpty( message ) )
			SetObjectActive( false );
		else
			label.text		= message;
	}
	
	private	string	GetMessage( bool isTouch = false )
	{
		bool isLookie				= ( UserData.userData.info.user_level < MasterDBCharactorMessage.rookieLevel );
		
		if ( isLookie == true )
		{
			if ( isTouch == false )
				return GetLookieMessage();
			return GetLookieTouchMessage();
		}
		else
		{
			if ( isTouch == false )
				return GetNoTouchMessage();
			return GetTouchMessage();
		}
	}
	
	private	string	GetLookieMessage()
	{
		List<MasterDBCharactorMessage.Row> msgRows	= null;
		if ( messageList.TryGetValue( 1, out msgRows ) )
		{
			// 順番を条件分岐処理の優先順位として並び替え
			msgRows.Sort( delegate(MasterDBCharactorMessage.Row a, MasterDBCharactorMessage.Row b) { return a.condition_type - b.condition_type; } );
			
			// The list was sorted in place by ascending condition_type, so the lowest type whose
			// condition holds supplies the message.
			foreach( MasterDBCharactorMessage.Row row in msgRows )
			{
				switch( row.condition_type )
				{
					case 1:
					// Stamina ratio scaled by 1000: for example 60 of 120 gives 500, which meets a
					// condition_value of 500.
					float rate	= (float)UserData.userData.info.stamina_point / UserData.userData.info.max_stamina_point;
					if ( rate * 1000.0f >= row.condition_value )
						return row.message;
					break;
					
					case 2:
					int ticket	= 0;
					// If the key 5001 is missing, the check fails.
					if ( ( UserData.userData.info.battleCoin.TryGetValue( 5001, out ticket ) == true )&&
						 ( ticket >= row.condition_value ) ) {
						return row.message;
					}
					break;
					
					case 3:
					int level	= UserData.getUseDeck().GetLeaderCardInfo().level;
					if ( level <= row.condition_value ) {
						return row.message;
					}
					break;
					
					case 4:
					if ( UserData.userData.info.gem >= row.condition_value ) {
						return row.message;
					}
					break;
					
					case 5:
					if ( Sollavo.Lib.Web.Api.Challenge.Response.newChallengeNum >= row.condition_value ) {
						return row.message;
					}
					break;
				}
			}
		}
		
		// No match falls back to GetNoTouchMessage, which in turn falls back to a random pick.
		return GetNoTouchMessage();
	}

	private	string	GetLookieTouchMessage()
	{
		// Next(0, 33) gives 0 to 32: 0–11 picks category 2 (12/33), 12–25 category 1 (14/33), and
		// 26–32 category 4 (7/33).
		int randNum	= rand.Next( 0, 33 );
		int category = 0;
		
		if ( randNum < 12 )
			category	= 2;
		else if ( randNum < 26 )
			category	= 1;
		else
			category	= 4;
		
		return GetRandomMessageByCategory( category );
	}

	private	string	GetNoTouchMessage()
	{
		List<MasterDBCharactorMessage.Row> msgRows	= null;
		if ( messageList.TryGetValue( 3, out msgRows ) )
		{
			// 順番を条件分岐処理の優先順位として並び替え
			msgRows.Sort( delegate(MasterDBCharactorMessage.Row a, MasterDBCharactorMessage.Row b) { return a.condition_type - b.condition_type; } );
			
			foreach( MasterDBCharactorMessage.Row row in msgRows )
			{
				switch( row.condition_type )
				{
					case 1:
					if ( WebUtil.present_box_info.count_all >= row.condition_value ) {
						return row.message;
					}
					break;
					
					case 2:
					if ( UserData.userData.info.friend_point >= row.condition_value )
						return row.message;
					break;
					
					case 3:
					int ticket	= 0;
					// Here the ticket count must be at most condition_value, unlike the rookie
					// check, which needs at least.
					if ( ( UserData.userData.info.battleCoin.TryGetValue( 5001, out ticket ) == true )&&
						 ( ticket <= row.condition_value ) ) {
						return row.message;
					}
					break;
				}
			}
		}
		
		return GetLookieTouchMessage();
	}
	
	private	string	GetTouchMessage()
	{
		// Values 0, 1 and 2 map to categories 2, 1 and 4, one chance in three each.
		int randNum	= rand.Next( 0, 3 );
		int category = 0;
		
		if ( randNum < 1 )
			category	= 2;
		else if ( randNum < 2 )
			category	= 1;
		else
			category	= 4;
		
		return GetRandomMessageByCategory( category );
	}
	
	private	string	GetRandomMessageByCategory( int category )
	{
		List<MasterDBCharactorMessage.Row> msgRows	= null;
		if ( messageList.TryGetValue( category, out msgRows ) )
		{
			// Next(0, Count) covers every index, and a stored list always holds at least one row.
			int randNum	= rand.Next( 0, msgRows.Count );
			return msgRows[randNum].message;
		}
		
		return string.Empty;
	}
	#endregion

	#region "NGUI / MonoBehaviour操作"
	void OnCharactorTouch()
	{
	    SetNewMessage(true);
	}
	
	void OnButtonClose()
	{
	    SetObjectActive( false );
	}
	
	void SetObjectActive( bool flag ){
	    Init();
		
		label.gameObject.SetActive( flag );
		background.SetActive( flag );
	}
	#endregion
}
