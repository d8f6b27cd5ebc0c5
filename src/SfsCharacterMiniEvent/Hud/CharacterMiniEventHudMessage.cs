/*
 * Message window HUD: Setup hides it, SetCharacter shows one of three panels on a slot's side, and
 * Call loads a name and messages that Update fades in and reveals one character per frame. Taps on
 * the main panel either finish the reveal or drop the current message, and once the list is empty
 * Update fades every panel out. The main manager polls IsBusy to learn when the window has both
 * emptied and faded out.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SfsCharacterMiniEvent
{
  public class CharacterMiniEventHudMessage : CharacterMiniEventHudBase
  {
    //========================
    // パーツID
    //========================
    enum PANEL_LABEL
    {
      /// <summary>
      /// These values index Panel, so the Panel list must be ordered this way with at least seven
      /// entries; index 0 carries the tap listener and the box collider.
      /// </summary>
      MAIN = 0,
      L_DAN,
      L_SKR,
      L_BLK,
      R_DAN,
      R_SKR,
      R_BLK,
      MAX
    }

    //========================
    // 手動でアタッチするパーツ
    //========================
    public UILabel           LabelName;
    public UILabel           LabelMessage;
    public UISprite          MessageArrow;

    private UIInternalNode _ColorNode;

    public delegate void TapEventHandler();

    /// <summary>
    /// Alpha step per frame: about ten frames to fade from 0 to 1 or back.
    /// </summary>
    private static readonly float FADE_SPEED = 0.1f;

    /// <summary>
    /// Characters revealed per frame.
    /// </summary>
    private static readonly int MESSAGE_SPEED = 1;

    /// <summary>
    /// Parallel to _WrapperMessageList: each entry is the wrapper's natural text, used for length
    /// checks, and index 0 is the message on screen.
    /// </summary>
    private List<string> _MessageList;
    private List<UILabelTextWrapper> _WrapperMessageList;
    /// <summary>
    /// Count of characters revealed in the current message; it runs from 0 to that message's
    /// length.
    /// </summary>
    private int _CurrentCursor = 0;
    private float _CurrentAlpha = 0f;

    /// <summary>
    /// Stays true after the last message is dropped until the fade-out brings alpha to exactly 0.
    /// </summary>
    public bool IsBusy { get
                         {
                           // メッセージを持っていれば
                           if(_MessageList.Count != 0)
                           {
                             return true;
                           }
                 
                           // アルファがまだあるなら
                           if(_CurrentAlpha != 0f)
                           {
                             return true;
                           }
                 
                           return false;
                         } }

    void Start()
    {
      // タップ検知できるように
      Panel[0].gameObject.AddComponent<UIEventListener>().onPress = OnPress;
    }

    /// <summary>
    /// Setup must run before the first Update, because Update reads _MessageList.
    /// </summary>
    void Update()
    {
      if(_MessageList.Count == 0)
      {
        // テキストを受け付けない
        _CurrentAlpha = Mathf.Clamp01(_CurrentAlpha - FADE_SPEED);
        Color tmp = new Color(1f, 1f, 1f, _CurrentAlpha);
        foreach(UIPanel panel_tmp in Panel)
        {
          // 今と直値指定ではUIPanelの色はかわらない
          panel_tmp.GetComponent<UIInternalNode>().nodeColor = tmp;
        }

        MessageArrow.gameObject.SetActive(false);

        // 終わっているので再度タップ判定せず
        Panel[0].gameObject.GetComponent<BoxCollider>().enabled = false;
      }
      else
      {
        // Clamp01 pins alpha at exactly 1, so this equality test ends the fade-in.
        if(_CurrentAlpha != 1f)
        {
          _CurrentAlpha = Mathf.Clamp01(_CurrentAlpha + FADE_SPEED);

          foreach(UIPanel panel_tmp in Panel)
          {
            panel_tmp.GetComponent<UIInternalNode>().nodeColor = new Color(1f, 1f, 1f, _CurrentAlpha);
          }
        }
        else
        {
          // ここに1文字ずつ表示
          LabelMessage.text = _WrapperMessageList[0].GetNaturalSubWithTags(_CurrentCursor).TrimEnd(new char[]{'\\'});
          // The label was set from the cursor's old value, so the text catches up one frame after
          // the cursor reaches the end. Example: for a three-character message the cursor goes 1,
          // 2, 3 over three frames, and the clamp then holds it at 3.
          _CurrentCursor    = Mathf.Clamp(_CurrentCursor + MESSAGE_SPEED, 0, _MessageList[0].Length);
        }

        // The arrow shows only once the whole current message is revealed.
        if(_CurrentCursor == _MessageList[0].Length)
        {
          MessageArrow.gameObject.SetActive(true);
        }
        else
        {
          MessageArrow.gameObject.SetActive(false);
        }

        // テキストを受け付ける
        Panel[0].gameObject.GetComponent<BoxCollider>().enabled = true;
      }
    }

    /// <summary>
    /// Only the press-down counts. The first tap during a reveal jumps the cursor to the end; a tap
    /// on a fully shown message drops it, plays the tap sound and clears the label, so the next
    /// message starts from cursor 0.
    /// </summary>
    public void OnPress(GameObject obj, bool is_down)
    {
      if(is_down == false)
      {
        return;
      }

      // メッセージを持っていれば
      if(_MessageList.Count == 0)
      {
        return;
      }

      if(_CurrentCursor < _MessageList[0].Length)
      {
        _CurrentCursor = _MessageList[0].Length;
      }
      else
      {
        _CurrentCursor = 0;
        _MessageList.RemoveAt(0);
        _WrapperMessageList.RemoveAt(0);
        AudioToolkitRequest.PlaySE("se_tap_01");
        LabelMessage.text = string.Empty;
      }
    }

    public void Setup()
    {
      SetEnable(false);
      foreach(UIPanel tmp in Panel)
      {
        tmp.GetComponent<UIInternalNode>().nodeColor = new Color(1f, 1f, 1f, 0f);
      }

      //------------------
      // Initialize
      // Panel[PANEL_LABEL.MAIN]はずせない
      Panel[(int)PANEL_LABEL.MAIN].gameObject.SetActive(true);

      // The message list is created empty here, so IsBusy reads false and Update starts in the
      // fade-out branch with alpha already 0.
      MessageArrow.gameObject.SetActive(false);
      LabelMessage.text = string.Empty;
      _MessageList = new List<string>();
    }

    // スロットIDにキャラID登録
    public void SetCharacter(int slot_id, CharacterID character_id)
    {
      // Slot 0 drives the L_ panels and slot 1 the R_ panels; exactly one of the three is shown,
      // unknown IDs hide all three, and other slot values change nothing.
      if(slot_id == 0)
      {
        switch(character_id)
        {
        case CharacterID.SF4_DAN:
            Panel[(int)PANEL_LABEL.L_DAN].gameObject.SetActive(true);
            Panel[(int)PANEL_LABEL.L_SKR].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.L_BLK].gameObject.SetActive(false);
          break;

        case CharacterID.SF4_SKR:
            Panel[(int)PANEL_LABEL.L_DAN].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.L_SKR].gameObject.SetActive(true);
            Panel[(int)PANEL_LABEL.L_BLK].gameObject.SetActive(false);
          break;

        case CharacterID.SF4_BLK:
            Panel[(int)PANEL_LABEL.L_DAN].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.L_SKR].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.L_BLK].gameObject.SetActive(true);
          break;

        default:
            Panel[(int)PANEL_LABEL.L_DAN].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.L_SKR].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.L_BLK].gameObject.SetActive(false);
          break;
        }
      }
      else if(slot_id == 1)
      {
        switch(character_id)
        {
        case CharacterID.SF4_DAN:
            Panel[(int)PANEL_LABEL.R_DAN].gameObject.SetActive(true);
            Panel[(int)PANEL_LABEL.R_SKR].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.R_BLK].gameObject.SetActive(false);
          break;

        case CharacterID.SF4_SKR:
            Panel[(int)PANEL_LABEL.R_DAN].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.R_SKR].gameObject.SetActive(true);
            Panel[(int)PANEL_LABEL.R_BLK].gameObject.SetActive(false);
          break;

        case CharacterID.SF4_BLK:
            Panel[(int)PANEL_LABEL.R_DAN].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.R_SKR].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.R_BLK].gameObject.SetActive(true);
          break;

        default:
            Panel[(int)PANEL_LABEL.R_DAN].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.R_SKR].gameObject.SetActive(false);
            Panel[(int)PANEL_LABEL.R_BLK].gameObject.SetActive(false);
          break;
        }
      }
    }

    // 呼び出し
    public void Call(string name_label, List<string> message_list)
    {
      // Both lists are rebuilt from scratch, but alpha is left as it is, so a window that is still
      // visible continues without fading out first.
      LabelName.text = name_label;
      LabelMessage.text = string.Empty;
      _MessageList = new List<string>();
      _WrapperMessageList = new List<UILabelTextWrapper>();

      foreach(string tmp in message_list)
      {
        // Each message is wrapped once, and its natural text is kept alongside for the cursor
        // length checks.
        UILabelTextWrapper clip = new UILabelTextWrapper(tmp);
        _WrapperMessageList.Add(clip);
        _MessageList.Add(clip.NaturalText);
      }
    }
  }
}
