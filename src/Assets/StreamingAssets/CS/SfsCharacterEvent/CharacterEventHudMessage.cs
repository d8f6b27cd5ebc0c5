/*
 * Runs the message window as a per-frame state machine over a queue of message pages. Call sets
 * the frame and the name, then wraps each line into the queue. While pages remain, Update fades
 * the main panel in. Once the panel is fully opaque, it reveals the first page one character per
 * frame and shows the arrow when the page is complete. When the queue is empty, Update fades the
 * panel out. A press first completes the current page, and the next press drops it. Setup must run
 * before Update, because it creates the list that Update reads.
 */
using System.Collections.Generic;
using UnityEngine;
using DataTable;

namespace SfsCharacterEvent
{
	[AddComponentMenu("NGUI/SfsCharacterEvent/Hud/HudMessage")]
	public class CharacterEventHudMessage : CharacterEventHudBase
	{
		public List<UISlicedSprite>	MessageFrames;	// メッセージのフレーム
		public UILabel				LabelName;
		public UILabel				LabelMessage;
		public UISprite				MessageArrow;
		public UILabel				LabelSkip;

		private enum PANEL_LABEL
		{
			MAIN,
			MAX
		}

		private UIInternalNode		_ColorNode;
		// メッセージ関連
		private static readonly float	FADE_SPEED		= 0.1f;
		/// <summary>
		/// Characters revealed per frame.
		/// </summary>
		private static readonly int		MESSAGE_SPEED	= 1;
		private List<string>			_MessageList;
		private List<UILabelTextWrapper>	_WrapperMessageList;
		private int						_CurrentCursor;
		
		//スキップ
		private bool					_IsSkip;

		// 演出が終わっているか
		public bool IsBusy
		{
			get
			{
				// 表示がある
				if( _MessageList.Count != 0 ){
					return true;
				}
				// フェードアウトしていない
				if( Panel[(int)PANEL_LABEL.MAIN].GetComponent<UIInternalNode>().nodeColor.a != 0 ){
					return true;
				}
				return false;
			}
		}
		
		//スキップフラグ取得
		public bool IsSkip
		{
			get{ return _IsSkip; }
		}

		private void Start()
		{
			// パネルにPressをつける
			Panel[(int)PANEL_LABEL.MAIN].gameObject.AddComponent<UIEventListener>().onPress = OnPress;
			
			// 透明度を操作する
			_ColorNode = Panel[(int)PANEL_LABEL.MAIN].GetComponent<UIInternalNode>();
		}

		private void Update()
		{
			// 表示がなければ後はフェードアウトして終わり
			if( _MessageList.Count == 0 ){

				// 後はフェードアウト
				Color color			= _ColorNode.nodeColor;
				// Fade-out runs every frame while the queue is empty and stays clamped at 0.
				color.a				= Mathf.Clamp01( color.a - FADE_SPEED );
				_ColorNode.nodeColor	= color;
				// 矢印はもちろん表示しない
				MessageArrow.gameObject.SetActive( false );
			}
			else{
				// フェードイン
				Color color			= _ColorNode.nodeColor;
				// The text reveal waits for alpha to be exactly 1, which the clamp guarantees it
				// reaches.
				if( color.a != 1 ){
					color.a				= Mathf.Clamp01( color.a + FADE_SPEED );
					_ColorNode.nodeColor	= color;
				}
				// フェードイン開始後に、メッセージを少しずつ進める
				else{
					// メッセージの進行
					LabelMessage.text	= _WrapperMessageList[0].GetNaturalSubWithTags( _CurrentCursor ).TrimEnd('\\');
					// The cursor is capped at the page's natural length. For example, a
					// 5-character page reaches 5 after five opaque frames and stays there.
					_CurrentCursor		= Mathf.Clamp( _CurrentCursor + MESSAGE_SPEED, 0, _MessageList[0].Length );
				}

				// 所定の文字になったら、矢印を表示
				if( _CurrentCursor == _MessageList[0].Length ){
					MessageArrow.gameObject.SetActive( true );
				}
				else{
					MessageArrow.gameObject.SetActive( false );
				}
			}
		}

		// クリックなどによるイベント
		public void OnPress( GameObject obj, bool is_down )
		{
			if( is_down ){
				// メッセージが尽きている場合は、何もできない
				if( _MessageList.Count != 0 ){
					// まだ表示しきっていないなら、
					if( _CurrentCursor < _MessageList[0].Length ){
						// The first press on an unfinished page jumps straight to its end.
						_CurrentCursor	= _MessageList[0].Length;
					}
					// 表示しきったなら、次へ進める
					else{
						// The cursor resets, and both parallel lists drop their head together, so
						// index 0 of each still refers to the same page.
						_CurrentCursor	= 0;
						_MessageList.RemoveAt( 0 );
						_WrapperMessageList.RemoveAt( 0 );

						//スキップ表示のタップはサウンドを鳴らさない
						if( !LabelSkip.gameObject.activeInHierarchy )
						{
							// タップなサウンドを鳴らす
							AudioToolkitRequest.PlaySE("se_tap_01");
						}

						// 一旦処理
						LabelMessage.text = string.Empty;
					}
				}
			}
		}
		
		// スキップのイベント（セットが必要）
		public void OnPressSkip( GameObject obj, bool o )
		{
			// Any press on the skip label sets the flag that IsSkip exposes.
			_IsSkip = true;
		}


		public delegate void TapEventHandler();
		public void	Setup( bool onSkip = false )
		{
			// The panel starts fully transparent, so Update fades it in once pages arrive.
			Panel[(int)PANEL_LABEL.MAIN].gameObject.GetComponent<UIInternalNode>().nodeColor = new Color( 1, 1, 1, 0 );
			Panel[(int)PANEL_LABEL.MAIN].gameObject.SetActive( true );
			MessageArrow.gameObject.SetActive( false );

			//スキップ表示タップ情報セット
			if( onSkip ){
				LabelSkip.gameObject.SetActive( true );
				LabelSkip.gameObject.AddComponent<UIEventListener>().onPress		= OnPressSkip;
			}else{
				LabelSkip.gameObject.SetActive( false );
				LabelSkip.text			= string.Empty;
			}
			
			LabelMessage.text	= string.Empty;
			// An empty queue means IsBusy and Update see no pages until Call fills it.
			_MessageList		= new List<string>();
		}


		public void Call( int slot_id, string name_label, List<string> message_list, bool is_monologue )
		{
			// MessageFrames needs at least three entries: 0 and 1 for the two slots and 2 for
			// monologue. slot_id must be 0 or 1.
			if( is_monologue ){
				MessageFrames[2].gameObject.SetActive( true );
				MessageFrames[slot_id].gameObject.SetActive( false );
				// (slot_id + 1) % 2 picks the other slot's frame, e.g. slot 1 hides frame 0.
				MessageFrames[(slot_id + 1) % 2].gameObject.SetActive( false );
			}
			else{
				MessageFrames[2].gameObject.SetActive( false );
				MessageFrames[slot_id].gameObject.SetActive( true );
				MessageFrames[(slot_id + 1) % 2].gameObject.SetActive( false );
			}
			LabelName.text		= name_label;
			LabelMessage.text	= string.Empty;

			// Any pages still queued are discarded and replaced.
			_MessageList = new List<string>();
			_WrapperMessageList = new List<UILabelTextWrapper>();
			foreach( string s in message_list ){
				// Each line is wrapped once. The queue stores its NaturalText, which sets the
				// cursor limit, while the shown text comes from the wrapper.
				var wrapped	= new UILabelTextWrapper( s );
				_WrapperMessageList.Add( wrapped );
				_MessageList.Add( wrapped.NaturalText );
			}
		}
	}
}
