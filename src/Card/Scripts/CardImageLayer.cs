/*
 * Builds a card's picture as UISprite children under Images, one sprite per image serial that the
 * card definition lists. Without a CardAtlas, LoadStartSerial registers the images on its own
 * AssetHolder, waits for the load, then creates the sprites and fires the queued callbacks. With a
 * CardAtlas, the sprites are created at once and the atlas fills them in later. cardSerial
 * remembers the loaded card so that a repeat request skips the reload.
 */
using System;
using UnityEngine;

/**
 * カードの表示レイヤーの一つ.
 * カードを構成するイメージをここで管理する.
 */
public class CardImageLayer : MonoBehaviour
{
	private bool isInitialized = false;

	private UIDummy positionDummy;

	private AssetHolder assetHolder;
	private Action loadEndAction;

	private GameObject imagesObject;

	private WaitTimerFrame waitTimer;

	private int cardSerial;

	public CardImageLayer()
	{
		isInitialized = false;
	}

	/// <summary>
	/// Does nothing after the first call, and is called from Awake and from the load methods, so
	/// loading works even if it is requested before Awake has run.
	/// </summary>
	public void Initialize()
	{
		if( isInitialized )
		{
			return;
		}
		isInitialized = true;
		
		waitTimer = new WaitTimerFrame();

		assetHolder = new AssetHolder( AssetResource.assetLoader );
		imagesObject = Util.Find(gameObject, "Images");
		Util.FindAndGetComponent<UIDummy> (out positionDummy, gameObject, "PositionDummy");
		
		cardSerial = -1;
	}

	void Awake()
	{
		Initialize();
	}

	void OnDestroy()
	{
		if(!isInitialized)
		{
			return;
		}

		assetHolder.Clear();
		waitTimer.Clear();
	}

	public void Clear()
	{
		if(!isInitialized)
		{
			return;
		}

		loadEndAction = null;
		assetHolder.Clear();
		Util.DestroyAllChildren(imagesObject, false);
		waitTimer.Clear();

		cardSerial = -1;
	}
	
	public void LoadStartNormalCard( CharacterID characterid, CardRarity rarity, int cardno, Action action, CardAtlas ca = null )
	{
		Initialize();

		int cardserial = DefCardSystem.defCard.GetNormalSerial( characterid, rarity, cardno );

		// Atlasの結合オプションが設定されている
		if(ca != null)
		{
			// On the atlas path, old children are destroyed and new sprites are built at once, and
			// the callback runs immediately, possibly before CardAtlas has loaded the atlas.
			// cardSerial is left unchanged, and Destroy removes objects only at the end of the
			// frame.
			int[] image_serial = DefCardSystem.defCard.GetImageSerialByCardSerial(cardserial);

			// いったんDestroy
			foreach(Transform child in imagesObject.transform)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
			foreach( int serial in image_serial )
			{
				MakeUITexture( serial, ca );
			}

			if( action != null )
			{
				action();
			}
		}
		else
		{
			LoadStartSerial( cardserial, action);
		}
	}

	public void LoadStartItemCard( int mode, CardRarity rarity, CardType type, Action action, CardAtlas ca = null )
	{
		Initialize();

		int cardserial = DefCardSystem.defCard.GetItemSerial( mode, rarity, type );

		// Atlasの結合オプションが設定されている
		if(ca != null)
		{
			int[] image_serial = DefCardSystem.defCard.GetImageSerialByCardSerial(cardserial);

			// いったんDestroy
			foreach(Transform child in imagesObject.transform)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
			foreach( int serial in image_serial )
			{
				MakeUITexture( serial, ca );
			}

			if( action != null )
			{
				action();
			}
		}
		else
		{
			LoadStartSerial( cardserial, action);
		}
	}

	void LoadStartSerial( int cardserial, Action action )
	{
		// When the same card is requested again, the callback still fires: one frame later through
		// waitTimer if nothing is loading, or together with the pending load's callbacks.
		if(cardserial == cardSerial)
		{
			DebugTool.Log("Already Loaded");
			if( action != null )
			{
				if( !assetHolder.nowLoading )
				{
					waitTimer.Start( 1, (int n)=>{action();} );
				}
				else
				{
					loadEndAction += action;
				}
			}
			return;
		}

		// Clear resets cardSerial, drops pending callbacks and destroys existing sprites, so it
		// must run before the new serial and callback are stored.
		Clear();

		cardSerial = cardserial;

		loadEndAction += action;

		int[] image_serial = null;	
		// A negative serial leaves image_serial null, so OnEndLoadAllAsset creates no sprites and
		// only runs the callbacks.
		if( cardserial >= 0 )
		{
			image_serial = DefCardSystem.defCard.AddCardImageToAssetHolderFromSerial(assetHolder, cardserial );
			
		}

		assetHolder.StartLoadAsset(()=>{OnEndLoadAllAsset(image_serial);});
	}

	void OnEndLoadAllAsset( int[] image_serial )
	{
		if( image_serial != null )
		{
			for( int i=0; i < image_serial.Length; i++ )
			{
				MakeUITexture( image_serial[i] );
			}
		}
		
		if( loadEndAction != null )
		{
			// The chain is detached before it runs, so a callback that starts another load queues
			// onto a fresh chain instead of being run twice.
			Action load_end_action = loadEndAction;
			loadEndAction = null;
			load_end_action();
		}
	}

	void MakeUITexture( int serial, CardAtlas ca = null)
	{
		DefCardImage.Row row = DefCardSystem.defCardImage.GetRowFromSerial( serial );

		GameObject imageObj = new GameObject();
		imageObj.name = "Image_"+row.imageID;
		Util.AddChildIdentity(imagesObject, imageObj);

		imageObj.transform.localPosition = new Vector3(0, 0, 0);
		
		UISprite sprite = imageObj.AddComponent<UISprite>();
		
		sprite.depth = positionDummy.depth;


		// Atlasの結合オプションが設定されているかどうか
		if( ca == null )
		{
			// 通常処理
			sprite.atlas = assetHolder.LoadObject(row.atlasPath, typeof(UIAtlas)) as UIAtlas;
			sprite.spriteName = row.spriteName;
			sprite.MakePixelPerfect();
		}
		else
		{
			// 親オブジェクトの取得
			// クリップデスクのみの処理.
			GameObject parentObject = gameObject.transform.parent.parent.gameObject;
			if( parentObject.name != "CardFace" )
			{
				parentObject = null;
			}

			ca.SetAtlas(row.atlasPath_list, row.spriteName, sprite, parentObject);
		}
	}
}
