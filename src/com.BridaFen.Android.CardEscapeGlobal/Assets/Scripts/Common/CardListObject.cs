/*
 * Represents one card cell in a card list, holding the user card id, the card info built from it,
 * and a flag that decides whether a single tap is passed to the owning CardList. Start registers
 * single and long touch handlers through main. The stat getters read info, so info must be set
 * first, which SetUserCardId does. Each state setter toggles a named child overlay and recomputes
 * the selectable flag, and EffectReset hides every overlay and makes the cell selectable again. A
 * long touch opens a detail dialog whose protect-change callback goes back to the list.
 */
using UnityEngine;

public class CardListObject : MonoBehaviour {
	public CardList	list;
	public int		user_card_id;
	public CardInfo	info;
	
	/// <summary>
	/// Read by OnTouchSingle to let a tap through or block it; it starts true, and EffectReset sets
	/// it back to true.
	/// </summary>
	private bool	isSelecableObject	= true;
	
	// Use this for initialization
	void Start () {
		main.SetSingleTouchEvent( gameObject, "OnTouchSingle", gameObject );
		main.SetLongTouchEvent(gameObject, "OnTouchLong", gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// Builds info from the id, has the list draw the card face onto this object, then removes a
	/// UIPanel found on the child "CardFace", if there is one.
	/// </summary>
	public void SetUserCardId( int user_card_id ) {
		this.user_card_id		=  user_card_id;
		info					= MasterUtil.makeCardInfoFromUserCardID( user_card_id );
		list.SetCardFace( gameObject, info );
		
		// カードフェイス削除
		UIPanel bufPanel	= Util.FindAndGetComponent<UIPanel>( gameObject, "CardFace");
		if ( bufPanel != null )
			Destroy(bufPanel);
	}
	
	public void EffectReset() {
		Util.Find( gameObject, "select", true ).SetActive( false );
		Util.Find( gameObject, "costover", true ).SetActive( false );
		Util.Find( gameObject, "DeckSelect", true ).SetActive( false );
		Util.Find( gameObject, "using", true ).SetActive( false );
		Util.Find( gameObject, "Protect", true ).SetActive( false );
		Util.Find( gameObject, "CloneTag", true ).SetActive( false );
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( false );
		isSelecableObject = true;
	}
	
	public void IsSelected( bool flag = true, bool isSelectable = false ) {
		Util.Find( gameObject, "select", true ).SetActive( flag );
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( flag );
		// With flag true the cell becomes selectable only if isSelectable is true, so IsSelected()
		// blocks taps; IsSelected(false) makes it selectable whatever isSelectable is.
		isSelecableObject = flag? isSelectable: true;
	}
	
	public void Disable( bool flag = true, bool isSelectable = false ) {
		// In this setter and the ones below, the "SlicedSprite (bk)" child follows isSelectable,
		// not flag: it is shown whenever isSelectable is false.
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( !isSelectable );
		isSelecableObject = flag? isSelectable: true;
	}
	
	public void CostOver( bool flag = true, bool isSelectable = false ){
		Util.Find( gameObject, "costover", true ).SetActive( flag );
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( !isSelectable );
		isSelecableObject = flag? isSelectable: true;
	}
	
	public void IsDeck( bool flag = true ,  bool isSelectable = false)
	{
		Util.Find( gameObject, "DeckSelect", true ).SetActive( flag );
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( !isSelectable );
		isSelecableObject = flag? isSelectable: true;
	}
	
	public void IsUse( bool flag = true ,  bool isSelectable = false){
		Util.Find( gameObject, "using", true ).SetActive( flag );
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( !isSelectable );
		isSelecableObject = flag? isSelectable: true;
	}
	
	public void IsMax( bool flag = true ,  bool isSelectable = false){
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( !isSelectable );
		isSelecableObject = flag? isSelectable: true;
	}
	
	public void IsProtected( bool flag = true ,  bool isSelectable = false){
		Util.Find( gameObject, "Protect", true ).SetActive( flag );
		Util.Find( gameObject, "SlicedSprite (bk)", true ).SetActive( !isSelectable );
		isSelecableObject = flag? isSelectable: true;
	}
	
	public void IsCopy( bool flag = true , bool isSelectable = false){
		Util.Find( gameObject, "CloneTag", true ).SetActive( flag );
		isSelecableObject = flag? isSelectable: true;
	}
	
	public int GetLevel()
	{
		return info.level;
	}
	
	public int GetHp()
	{
		return MasterDBCardInfo.GetHP(info.cardID, info.level);
	}
	
	public int GetATK()
	{
		return MasterDBCardInfo.GetATK(info.cardID, info.level);
	}
	
	public int GetDEF()
	{
		return MasterDBCardInfo.GetDEF(info.cardID, info.level);
	}
	
	public CardRarity GetRarity()
	{
		return info.rarity;
	}
        
	/// <summary>
	/// The sell amount is looked up from the rarity, the card mode and the level together.
	/// </summary>
	public int GetDisposeNum()
	{
        return MasterDBCardRarity.GetSellCurrencyNum(info.rarity, info.cardMode, info.level);
	}
	
	void OnTouchSingle(){
		// A tap is ignored while the last state setter left the cell unselectable.
		if( isSelecableObject ) {
			list.OnSelectCard( user_card_id );
		}
	}
	
	void OnTouchLong() {
		// Only a positive id opens the detail dialog.
		if( user_card_id > 0 ) {
            CardDetailDialog dialog	= CardDetailDialog.ShowDetail( user_card_id, null ,gameObject);
            dialog.SetChangeProtectAction(list.ChangeProtect);
		}
	}
}
