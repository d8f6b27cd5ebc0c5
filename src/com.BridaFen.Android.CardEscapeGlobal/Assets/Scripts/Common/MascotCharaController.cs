/*
 * Drives a mascot made of a character sprite and a shadow sprite that share one atlas and play
 * looping sprite animations. Init finds the "charactor" and "shadow" children, adds any missing
 * UISprite or UISpriteAnimation, and creates an AssetHolder, which OnDestroy clears. SetAtlas
 * either applies an atlas directly or resolves one from card info or a character type. It loads
 * that atlas asynchronously through the AssetHolder, applies it in the load callback and shows the
 * object. A card lookup that yields no serial or no image hides the object.
 */
using UnityEngine;

public class MascotCharaController : MonoBehaviour
{
    #region "インターフェイス"
    /// <summary>
    /// A character-type atlas is loaded from this folder plus the enum name.
    /// </summary>
    private	const string	DirPath					= "/Archive/Card/Atlas/Stand/";
    private CharacterType        charaType;

    private UISprite            charactor;
    private UISprite            shadow;
    private UISpriteAnimation   charactorAnim;
    private UISpriteAnimation   shadowAnim;
    private AssetHolder         assetHolder;
    private bool                initFlag;
    #endregion

    #region "Unity関数"
    void Start(){
        Init();
    }
    
    void OnDestroy(){
        // assetHolder is created only by Init, which Start calls.
        assetHolder.Clear();
    }

    void Init()
    {
        if ( initFlag == true )
            return;
        
        charaType   =   CharacterType.None;
        
        GameObject charactor_object = Util.Find ( this.gameObject, "charactor", true);
        charactor = charactor_object.GetComponent<UISprite>();
        if (null == charactor)
        {
            charactor = charactor_object.AddComponent <UISprite>();
        }

        GameObject shadow_object = Util.Find ( this.gameObject, "shadow", true);
        shadow = shadow_object.GetComponent<UISprite>();
        if (null == shadow)
        {
            shadow = shadow_object.AddComponent <UISprite>();
        }

        charactorAnim = charactor_object.GetComponent<UISpriteAnimation>();
        if (null == charactorAnim)
        {
            charactorAnim = charactor_object.AddComponent<UISpriteAnimation>();
        }
        charactorAnim.loop = true;

        shadowAnim = shadow_object.GetComponent<UISpriteAnimation>();
        if (null == shadowAnim)
        {
            shadowAnim = shadow_object.AddComponent<UISpriteAnimation>();
        }
        shadowAnim.loop = true;
        
        assetHolder = new AssetHolder(AssetResource.assetLoader);
        
        initFlag = true;
    }
    #endregion
    
    public void SetAtlas( UIAtlas atlas )
    {
        Init();
        
        charactor.atlas = atlas;
        charactor.MakePixelPerfect();
        shadow.atlas    = atlas;
        shadow.MakePixelPerfect();

        // Resets both animations so they play again on the new atlas.
        charactorAnim.Reset();
        shadowAnim.Reset();
    }
    
    public void SetAtlas( CardInfo info )
    {
        Init();
        
        int serial = DefCardSystem.defCard.GetNormalSerial(info.characterID, info.rarity, info.cardNo, false);
        // A negative serial means no matching card, so the mascot is hidden.
        if (serial < 0)
        {
            this.gameObject.SetActive(false);
            return;
        }
        int[] imgSerials = DefCardSystem.defCard.GetImageSerialByCardSerial( serial );
        if( imgSerials == null || imgSerials.Length == 0) {
            this.gameObject.SetActive(false);
            return;
        }
        // Only the first image serial of the card is used.
        var imgSerial = imgSerials[0];
        var defCardImgRow = DefCardSystem.defCardImage.GetRowFromSerial(imgSerial);
        assetHolder.AddLoadAsset( defCardImgRow.animationAtlasPath );
        assetHolder.StartLoadAsset( delegate(){
            var atlasAsset = assetHolder.LoadObject(defCardImgRow.animationAtlasPath, typeof(UIAtlas)) as UIAtlas;
            
            charactor.atlas = atlasAsset;
            charactor.MakePixelPerfect();
            shadow.atlas    = atlasAsset;
            shadow.MakePixelPerfect();
            
            charactorAnim.Reset();
            shadowAnim.Reset();
            
            this.gameObject.SetActive(true);
        } );
    }
    
    public void SetAtlas( int characterType )
    {
        // An int that is not a defined CharacterType is ignored and leaves the mascot unchanged.
        if(!System.Enum.IsDefined(typeof(CharacterType), characterType) )
            return;
        
        SetAtlas( (CharacterType)characterType );
    }
    
    public void SetAtlas( CharacterType characterType )
    {
        Init();
        
        // A repeated type skips reloading. charaType starts as None, so a first call with None
        // loads nothing.
        if ( charaType == characterType )
            return;
        
        charaType   = characterType;
        string path = DirPath + charaType.ToString();
        
        assetHolder.AddLoadAsset( path );
        assetHolder.StartLoadAsset( delegate(){
            var atlasAsset = assetHolder.LoadObject(path, typeof(UIAtlas)) as UIAtlas;
            
            charactor.atlas = atlasAsset;
            charactor.MakePixelPerfect();
            shadow.atlas    = atlasAsset;
            shadow.MakePixelPerfect();
            
            charactorAnim.Reset();
            shadowAnim.Reset();
            
            this.gameObject.SetActive(true);
        } );
    }
}
