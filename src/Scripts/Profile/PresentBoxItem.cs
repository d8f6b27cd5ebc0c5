/*
 * One row in the gift box. PresentBox.CreateClone passes it a PresentInfo through SetPresentInfo.
 * SetParam then computes the card and currency flags once and fills the icon, date, title,
 * description, deadline and NEW mark from them. Start wires the row's receive button. A press
 * finds the parent PresentBox and runs its coReceive with this entry's user_present_id.
 */
using UnityEngine;

/// <summary>
/// プレゼントボックス（クローン）
/// </summary>
public class PresentBoxItem : MonoBehaviour
{
	/// <summary>
	/// Number of days after show_begin during which the NEW mark shows. For example, an entry 2.5
	/// days old shows it and one 3.5 days old does not.
	/// </summary>
	public static readonly float DispNewSpan = 3f;	// NEWマークを表示する期間
	
	private WebUtil.PresentInfo presentInfo;
	private bool isCard;
	private bool isCurrency;
	
	void Start()
	{
		// 「受取」
		GameObject obj;
		// Start runs after SetPresentInfo, because the clone is filled before it is activated.
		obj = Util.Find(gameObject,"Button",true);
		main.SetButtonMessage(
			obj, "OnButtonReceive", gameObject);
		main.SetLabelText("Label",MasterDB.GetMessagePresentBoxDialogByCode( "BUTTON_RECEIVE_SINGLE" ) ,obj);
	}

	void Update()
	{
	}
	
	
	/// <summary>
	/// プレゼント情報をセット
	/// </summary>
	public void SetPresentInfo( WebUtil.PresentInfo info )
	{
		presentInfo	= info;
		SetParam();
	}
	
	/// <summary>
	/// 見せ方を構成
	/// </summary>
	private void SetParam()
	{
		// Computed before the Set calls because SetImage and SetTitleText branch on these flags.
		isCard		= presentInfo.isCard();		// カードフラグ
		isCurrency	= presentInfo.isCurrency();	// 通貨フラグ
		SetImage();								// イメージ部
		SetDateText();							// 日付テキスト
		SetTitleText();							// タイトルテキスト
		SetDescriptionText();					// 説明テキスト
		SetLimitTime();							// 有効期限
		SetNewMark();							// ___日以内に来たものには「NEW」を付ける
	}
	
	/// <summary>
	/// 画像部
	/// </summary>
	private void SetImage()
	{
		GameObject objCard	= Util.Find( gameObject, "iconCard", true );
		GameObject objItem	= Util.Find( gameObject, "iconItem", true );
		if( isCard ){	// カードの場合
			CardInfo cardInfo = MasterDBUtil.MakeCardInfo( presentInfo.target_id, 1, 1, false, false );
			CardFace face = Util.Find( objCard, "CardFace", true ).GetComponent< CardFace >();
			face.autoResourceControl = false;
			face.SetCardInfo( cardInfo, true );
			
			UIPanel pan = Util.FindAndGetComponent<UIPanel>( objCard, "CardFace" );
			if (pan != null) {
				Destroy(pan);
			}
		}
		else if( isCurrency ){	// コインの場合
			UISprite sprite	= objItem.GetComponent< UISprite >();
			if( sprite == null ){
				sprite	= objItem.AddComponent< UISprite >();
			}
			if( sprite != null ){
				// The currency's sprite name and display size both come from its image record. No
				// sprite is set if the record is missing.
				MasterDB.CurrencyImage info	= MasterDB.GetCurrencyImageById( ( int )presentInfo.target_id );
				if( info != null ){		// コインイメージ情報ゲット
					sprite.spriteName		= info.image_back;
					objItem.transform.localScale		= new Vector3( info.present_box_width, info.present_box_height, 1.0f );
				}
			}
		}
		objCard.SetActive( isCard );
		// The item icon is shown for every non-card entry, including ones that are neither card
		// nor currency and whose sprite is left unchanged.
		objItem.SetActive( !isCard );
	}
	
	/// <summary>
	/// 日付テキスト
	/// </summary>
	private void SetDateText()
	{
		// Month and day of show_begin without padding, for example "3/7".
		string create	= string.Format( "{0}/{1}", presentInfo.show_begin.Month, presentInfo.show_begin.Day );
		main.SetLabelText( "text_date", create, gameObject );
	}
	
	/// <summary>
	/// タイトルテキスト
	/// </summary>
	private void SetTitleText()
	{
		string title	= string.Empty;
		if( isCard ){
			MasterDBCardInfo.Row card			= MasterDBCardInfo.ByCardID( presentInfo.target_id );
			MasterDBCardRarity.Row rarity		= MasterDBCardRarity.ByCardRarity( card.rarity_id, card.card_mode );
			
			// Card titles read "[rarity]name", and currency titles read name, then "x", then the
			// amount, such as "<currency>x100".
			title						+= "[" + rarity.rarity_name + "]";
			title						+= card.card_name;
		}
		else if( isCurrency ){
			title	+= MasterDB.GetCurrencyById( ( int )presentInfo.target_id ).currency_name;
			title	+= "x";
			title	+= presentInfo.target_value.ToString();
		}
		main.SetLabelText( "text_item", title, gameObject );
	}
	
	/// <summary>
	/// 説明テキスト
	/// </summary>
	private void SetDescriptionText()
	{
		main.SetLabelText( "text_main", presentInfo.present_desc, gameObject );
	}
	
	/// <summary>
	/// 受取期限
	/// </summary>
	private void SetLimitTime()
	{
		// Zero Ticks marks an entry with no deadline, so the deadline label is hidden.
		if( presentInfo.show_end.Ticks == 0 ){
			GameObject obj	= Util.Find( gameObject, "time_limit", true );
			obj.SetActive( false );
		}
		else{
			System.TimeSpan span	= ( presentInfo.show_end - System.DateTime.Now );	
			// Days truncates toward zero, so 23 hours left gives 0 and shows LIMIT_TODAY, while 1
			// day and 20 hours gives 1.
			if(span.Days < 1){
				main.SetLabelText( "time_limit", MasterDB.GetMessagePresentBoxDialogByCode( "LIMIT_TODAY" ) ,gameObject );
			}
			else{
				main.SetLabelText( "time_limit", string.Format( MasterDB.GetMessagePresentBoxDialogByCode( "LIMIT_COMMON" ) ,span.Days ) ,gameObject );	// 受取期限×日
			}
		}
	}
	
	/// <summary>
	/// NEWマーク
	/// </summary>
	private void SetNewMark()
	{
		GameObject obj;
		obj			= Util.Find( gameObject, "new", true );
		
		System.TimeSpan span = ( System.DateTime.Now - presentInfo.show_begin );	
		obj.SetActive( span.TotalDays <= DispNewSpan );
	}
	
	/// <summary>
	/// 「受取」
	/// </summary>
	private void OnButtonReceive()
	{
		// Searches up the parent chain for the box. The claim coroutine runs on this row, not on
		// the box.
		PresentBox pb = Util.GetComponentFromParent<PresentBox>(gameObject,true);
		StartCoroutine( pb.coReceive( presentInfo.user_present_id ) );
	}
}
