/*
 * Shows one card. It attaches the CardFaceParts prefab if it is missing, finds the effect objects
 * and the CardImageLayer, and passes the card's character, rarity and number, or its mode, to that
 * layer to load the picture. With autoResourceControl, which the constructor turns on, the picture
 * loads on Start, on OnEnable and on cardInfo changes, and is cleared on OnDisable.
 * UpdateSpriteImages waits for Start: before Start, a request is only flagged, and Start replays
 * it to refresh the kira and shine effects.
 */
using System;
using UnityEngine;


public class CardFace : MonoBehaviour
{
	[SerializeField]
	private bool mShowQuestion = false;
	[SerializeField]
	private bool mShowDetail = true;
	
	private CardInfo mCardInfo = null;
	
	private CardImageLayer cardImageLayer;

	private bool isInitialized = false;
	private bool isStarted = false;
	
	private bool needUpdateSpriteImage = false;

	private GameObject kiraEffectObject;
	private GameObject shineEffectObject;
	
	public CardFace()
	{
		isStarted = false;
		isInitialized = false;
		autoResourceControl = true;
		mCardInfo = null;
		needUpdateSpriteImage = false;
	}
	
	/// <summary>
	/// Indexed by rarity index times three plus type index; for example, SR (2) with Blue (1) gives
	/// 7, which is bg_sr_blue.
	/// </summary>
	private static readonly string[] FrameTable =
	{
		"bg_n_red",
		"bg_n_blue",
		"bg_n_green",
		
		"bg_r_red",
		"bg_r_blue",
		"bg_r_green",
		
		"bg_sr_red",
		"bg_sr_blue",
		"bg_sr_green",
	
		"bg_ssr_red",
		"bg_ssr_blue",
		"bg_ssr_green",
	};

	private static readonly string[] RarityTable =
	{
		"rarity_n",
		"rarity_r",
		"rarity_sr",
		"rarity_ssr",
	};

	/// <summary>
	/// Holds one entry per RarityTable entry, used as the rarity sprite's y scale.
	/// </summary>
	private static readonly int[] RarityHeightTable = { 142, 164, 188, 193 };

	private static readonly string[] ZokuseiTable =
	{
		"type_red",
		"type_blue",
		"type_green",
	};
	
	public void Initialize()
	{
		if(isInitialized)
		{
			return;
		}
		
		// Adds the parts prefab only when no CardFaceParts object is found, so repeated setup does
		// not duplicate it.
		if(Util.Find(gameObject, "CardFaceParts", false) == null)
		{
			GameObject parts = Util.ResourceInstantiate<GameObject>("Prefab/Card/CardFaceParts");
			parts.name = "CardFaceParts";
			Util.AddChildIdentity(gameObject, parts);
		}

		kiraEffectObject = Util.Find (gameObject, "cardShiningEffect");
		// Both effects start hidden; UpdateKira turns them on per card.
		kiraEffectObject.SetActive (false);
		
		shineEffectObject = Util.Find (gameObject, "CardShine_Awake");
		shineEffectObject.SetActive(false);

		Util.FindAndGetComponent<CardImageLayer>(out cardImageLayer, this.gameObject, "ImageLayer");

		isInitialized = true;
	}

	void Awake()
	{
		Initialize();
	}

	void Start()
	{
		Initialize();
		
		isStarted = true;
		
		// Start is the first point where isStarted is true, so a card set earlier through cardInfo
		// loads here.
		if( autoResourceControl == true &&
			mCardInfo != null &&
			isStarted == true )
		{
			LoadCard(null);
		}

		// Replays a sprite update that was requested before Start.
		if (needUpdateSpriteImage)
		{
			UpdateSpriteImages();
		}
	}

	void OnEnable()
	{
		// Reloads on re-enable because OnDisable cleared the picture; before Start this is
		// skipped, and Start does the load.
		if( autoResourceControl &&
			mCardInfo != null &&
			isStarted == true )
		{
			LoadCard(null);
		}

		UpdateKira ();
	}

	void OnDisable()
	{
		if(autoResourceControl)
		{
			UnloadCard();
		}
	}

	public bool autoResourceControl{set;get;}

	/**
	 * 裏か表かを設定する
	 */
	public bool showQuestion
	{
		set
		{
			// Unchanged values return early; in edit mode only the field is stored, with no
			// initialisation or refresh.
			if(mShowQuestion == value)
			{
				return;
			}
			
			mShowQuestion = value;
			if(!Application.isPlaying)
			{
				return;
			}
			
			Initialize();
			UpdateSpriteImages();
		}
		
		get
		{
			return mShowQuestion;
		}
	}

	/**
	 * 詳細表示をするかどうか
	 */
	public bool showDetail
	{
		set
		{
			if(mShowDetail == value)
			{
				return;
			}
			
			mShowDetail = value;
			if(!Application.isPlaying)
			{
				return;
			}
			
			Initialize();
			UpdateSpriteImages();
		}
		get
		{
			return mShowDetail;
		}
	}

	/**
	 * カード情報をセット
	 */
	public CardInfo cardInfo
	{
		set
		{
			//カードの情報のクラス
			Initialize ();

			// Loads at once only after Start and while the object is active in the hierarchy;
			// otherwise Start or OnEnable loads it later.
			mCardInfo = value;

			if( autoResourceControl == true &&
				isStarted == true )
			{
				if(gameObject.activeInHierarchy)
				{
					LoadCard(null);
				}
			}	
		}
		get
		{
			return mCardInfo;
		}
	}

	/**
	 * カードデスク内で使用するためにカード情報をセット
	 */
	public void SetCardInfo(CardInfo info, bool useCardAtlas = false)
	{
		// Atlasの結合機能のオンオフを設定
		CardAtlas clipAtlas = null;
		// Finds the scene object named CardAtlas and adds a CardAtlas component if it lacks one,
		// so the sprites share that component's atlases. Unlike the cardInfo setter, this loads
		// regardless of autoResourceControl and active state.
		if(useCardAtlas)
		{
			GameObject cardAtlasObj = GameObject.Find("CardAtlas");
			clipAtlas = cardAtlasObj.GetComponent<CardAtlas> ();
			if(clipAtlas == null)
			{
				clipAtlas = cardAtlasObj.AddComponent<CardAtlas> ();
			}
		}

		//カードの情報のクラス
		Initialize ();

		mCardInfo = info;
		LoadCard(null, clipAtlas);
	}

	public void LoadCard( Action loadendaction, CardAtlas ca = null )
	{
		if( mCardInfo == null )
		{
			DebugTool.LogWarning("カード情報が設定されていない");
			return;
		}

		Initialize();

		UpdateSpriteImages();

		// Mode 1 is looked up by character, rarity and number; any other mode is passed on as the
		// item mode, together with rarity and type.
		if( cardInfo.cardMode == 1 )
		{
			cardImageLayer.LoadStartNormalCard( cardInfo.characterID, cardInfo.rarity, cardInfo.cardNo, loadendaction, ca );
		}
		else
		{
			cardImageLayer.LoadStartItemCard( cardInfo.cardMode, cardInfo.rarity, cardInfo.type, loadendaction, ca );
		}
	}

	public void UnloadCard()
	{
		if(isInitialized)
		{
			cardImageLayer.Clear();
		}
	}

	private void UpdateSpriteImages()
	{
		if( mCardInfo == null )
		{
			return;
		}
		
		// Before Start, the work is deferred through the flag, because Start sets isStarted and
		// then replays it.
		if (isStarted == true)
		{
			needUpdateSpriteImage = false;
			
			UpdateKira();
		}
		else
		{
			needUpdateSpriteImage = true;
		}
	}
	
	private void UpdateTypeRarity()
	{
		GameObject object1 = Util.Find(gameObject, "cardParamRarity");
		GameObject object2 = Util.Find(gameObject, "cardParamType");
		
		object1.SetActive(mCardInfo.cardMode == 1);
		object2.SetActive(mCardInfo.cardMode == 1);
		
		if(mCardInfo.cardMode != 1)
		{
			return;
		}
		
		// UR and above hide the rarity mark and skip the lookups into the four-entry tables.
		if(mCardInfo.rarity >= CardRarity.UR)
		{
			object1.SetActive(false);
		}
		else
		{
			UISprite sprite = object1.GetComponent<UISprite>();
			
			int rarityNo = RarityToTableIndex(mCardInfo.rarity);
			
			sprite.spriteName = RarityTable[rarityNo];
			
			sprite.transform.localScale = new Vector3(sprite.transform.localScale.x, RarityHeightTable[rarityNo], sprite.transform.localScale.z);
		}
		
		UISprite sprite2 = object2.GetComponent<UISprite>();
		
		int typeNo = TypeToTableIndex(mCardInfo.type);
		
		sprite2.spriteName = ZokuseiTable[typeNo];
	}
	
	private void UpdateFrame()
	{
		GameObject object1 = Util.Find(gameObject, "cardBackGround");
		
		Util.Find(gameObject, "cardBackGround").SetActive(true);
		
		if(mCardInfo.rarity >= CardRarity.UR)
		{
			object1.SetActive(false);
			return;
		}
		
		UISprite sprite = object1.GetComponent<UISprite>();
		
		// For example, R (1) and Green (2) give 1 * 3 + 2 = 5, which is bg_r_green; UR and above
		// have already returned above.
		int frameno = RarityToTableIndex (mCardInfo.rarity) * 3 + TypeToTableIndex (mCardInfo.type); 
		
		sprite.spriteName = FrameTable[frameno];
	}

	private void UpdateKira()
	{
		if( mCardInfo == null )
		{
			return;
		}

		kiraEffectObject.SetActive(mCardInfo.kira);

		if(mCardInfo.kira)
		{
			kiraEffectObject.animation.wrapMode = WrapMode.Loop;
			kiraEffectObject.animation.Play("cardShiningAnim");
		}

		// The shine effect shows only for a rank above Training.RANK_MAX.
		shineEffectObject.SetActive(mCardInfo.rank > Training.RANK_MAX);

		if (mCardInfo.rank > Training.RANK_MAX) 
		{
			shineEffectObject.animation.wrapMode = WrapMode.Loop;
			shineEffectObject.animation.Play ("CardShineAwake_All");
		}
	}

	private int RarityToTableIndex(CardRarity rarity)
	{
		switch(rarity)
		{
		case CardRarity.N:
			return 0;
		
		case CardRarity.R:
			return 1;
		
		case CardRarity.SR:
			return 2;
		
		case CardRarity.SSR:
			return 3;
		case CardRarity.UR:
			return 4;
		case CardRarity.UUR:
			return 5;
		}
		DebugTool.LogError(string.Format("Unknown rarity:{0}", rarity));
		return -1;
	}

	private int TypeToTableIndex(CardType type)
	{
		switch(type)
		{
		case CardType.Red:
			return 0;
		
		case CardType.Blue:
			return 1;
		
		case CardType.Green:
			return 2;
		// None shares index 0 with Red, so a typeless card gets the red frame and type sprite.
		case CardType.None:
			return 0;
		}
		DebugTool.LogError(string.Format("Unknown type:{0}", type));
		return -1;
	}
	
	public void SetSingleTouchEvent(GameObject target, string functionName)
	{
		// Reuses an existing TouchEvent so that single-touch and long-touch handlers can both be
		// set on one component.
		TouchEvent targetTouchEvent = gameObject.GetComponent<TouchEvent>();
		if (targetTouchEvent == null)
		{
			targetTouchEvent = gameObject.AddComponent<TouchEvent>();
		}
		targetTouchEvent.SetActionSingleTouch(target, functionName);
	}
	
	public void SetLongTouchEvent(GameObject target, string functionName)
	{
		TouchEvent targetTouchEvent = gameObject.GetComponent<TouchEvent>();
		if (targetTouchEvent == null)
		{
			targetTouchEvent = gameObject.AddComponent<TouchEvent>();
		}
		targetTouchEvent.SetActionLongTouch(target, functionName);
	}

	/**
	 * カード詳細ダイアログを出す
	 */
	public void ShowDetail()
	{
		CardDetailDialog.ShowDetail(cardInfo, null, gameObject);
	}
}
