/*
 * Shows "good" and "sorry" stamps for the two players of a tag battle, one stamp slot per player.
 * Setup must run first: it records whether this client is the sub player, labels the two slots,
 * picks normal or rare sprite names and builds the sound pickers that the click handlers read. A
 * click builds a TagCmdStamp from a randomly picked sound label and the chosen sprite name, plays
 * it in this player's own slot through StampCall, then sends the same command through the tag
 * network client. StampCall accepts any command and slot index, and it does nothing while stamps
 * are disabled.
 */
using System.Collections.Generic;
using Sollavo.Lib.Etc;
using MelbeRex.Tag;
using MelbeRex.Tag.Cmd;
using UnityEngine;

namespace MelbeRex
{
    /// <summary>
    /// タッグスタンプ
    /// </summary>
    public class BattleHudTagStamp : BattleHudBase
    {
        /// <summary>
        /// 自分のスロット
        /// </summary>
        public int MySlot { get { return _IsSub ? 1 : 0; } }

        /// <summary>
        /// 相方のスロット
        /// </summary>
        public int PartnerSlot { get { return _IsSub ? 0 : 1; } }


        /// <summary>
        /// Member names double as sprite names: the click handlers send the chosen member's
        /// ToString() as the sprite to show, so renaming a member changes the sprite requested.
        /// </summary>
        public enum SpriteName
        {
            NONE,
            StampGood1,
            StampGood2,
            StampSorry1,
            StampSorry2,

            MAX,
        }
        public GameObject RootNode;
        /// <summary>
        /// SpriteStamp, AnimationStamp and LabelStamp are indexed by slot (0 for the main player, 1
        /// for the sub player), so each needs at least two entries.
        /// </summary>
        public List<UISprite> SpriteStamp;
        public List<Animation> AnimationStamp;
        public List<UILabel> LabelStamp;
        public List<string> GoodStampSELabels;
        public List<string> SorryStampSELabels;
        public List<string> RareStampSELabels;
        /// <summary>
        /// The same priority list is paired with each of the three sound-label lists when Setup
        /// builds the pickers.
        /// </summary>
        public List<int> SEPriorities;
        /// <summary>
        /// Set from Setup's isTag flag; when false, Appear keeps the root hidden and StampCall does
        /// nothing.
        /// </summary>
        private bool _StampEnable;
        private bool _IsSub;
        /// <summary>
        /// In rare mode both buttons draw their sound from the rare list, and the sprites switch to
        /// the "2" variants.
        /// </summary>
        private bool _IsRare;
        private SpriteName _StampGoodSpriteName;
        private SpriteName _StampSorrySpriteName;
        private PriorityList<string> _GoodStampSELabels;
        private PriorityList<string> _SorryStampSELabels;
        private PriorityList<string> _RareStampSELabels;
        private TagNetworkClient _TagBattleClient;

        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }
        

        /// <summary>
        /// The stamp is played locally before the command is sent, so the sender sees it without
        /// waiting for the network.
        /// </summary>
        public void OnClickTagStampGood()
        {
            TagCmdStamp stampCommand;
            if (_IsRare)
                stampCommand = new TagCmdStamp(_RareStampSELabels.RandamPickup(false), _StampGoodSpriteName.ToString());
            else
                stampCommand = new TagCmdStamp(_GoodStampSELabels.RandamPickup(false), _StampGoodSpriteName.ToString());
            // Plays in MySlot, which is 1 for the sub player and 0 otherwise.
            this.StampCall(stampCommand,this.MySlot);
            _TagBattleClient.SendCommand(stampCommand);
        }

        /// <summary>
        /// Same flow as the good stamp; in rare mode only the sound list changes, and the sprite
        /// stays the sorry sprite.
        /// </summary>
        public void OnClickTagStampSorry()
        {
            TagCmdStamp stampCommand;
            if (_IsRare)
                stampCommand = new TagCmdStamp(_RareStampSELabels.RandamPickup(false), _StampSorrySpriteName.ToString());
            else
                stampCommand = new TagCmdStamp(_SorryStampSELabels.RandamPickup(false), _StampSorrySpriteName.ToString());
            this.StampCall(stampCommand, this.MySlot);
            _TagBattleClient.SendCommand(stampCommand);
        }

        /// <summary>
        /// タッグスタンプセットアップ
        /// </summary>
        /// <param name="isTag"></param>
        /// <param name="isSub"></param>
        /// <param name="player"></param>
        public void Setup(bool isTag,bool isSub,BattleInfoPlayer player,bool isRareStamp,TagNetworkClient tagBattleClient)
        {
            _IsSub = isSub;
            _StampEnable = isTag;
            _IsRare = isRareStamp;
            _TagBattleClient = tagBattleClient;
            
            string YouMessage = MasterMessage.GetMessage(MasterMessage.Situation.Battle, "STAMP_NAME_YOU");
            string YourPartnerMessage = MasterMessage.GetMessage(MasterMessage.Situation.Battle, "STAMP_NAME_PARTNER");
            // Slot 0 always belongs to the main player, so the sub player sees the partner label
            // on slot 0 and its own label on slot 1.
            if (_IsSub)
            {
                this.LabelStamp[0].text = YourPartnerMessage;
                this.LabelStamp[1].text = YouMessage;
            }
            else
            {
                this.LabelStamp[0].text = YouMessage;
                this.LabelStamp[1].text = YourPartnerMessage;
            }
            SetupStampSprite(isRareStamp);
            // The HUD is enabled according to the tag flag, but the root stays hidden until Appear
            // is called.
            this.SetEnable(this._StampEnable);
            this.RootNode.SetActive(false);
            this._GoodStampSELabels = new PriorityList<string>(this.GoodStampSELabels,this.SEPriorities,string.Empty);
            this._SorryStampSELabels = new PriorityList<string>(this.SorryStampSELabels, this.SEPriorities,string.Empty);
            this._RareStampSELabels = new PriorityList<string>(this.RareStampSELabels, this.SEPriorities, string.Empty);
        }

        private void SetupStampSprite(bool isRare)
        {
            if (isRare)
            {
                _StampGoodSpriteName = SpriteName.StampGood2;
                _StampSorrySpriteName = SpriteName.StampSorry2;
            }
            else
            {
                _StampGoodSpriteName = SpriteName.StampGood1;
                _StampSorrySpriteName = SpriteName.StampSorry1;
            }
        }

        /// <summary>
        /// 登場
        /// </summary>
        public void Appear()
        {
            // Shows the root only when stamps are enabled, so outside tag battles Appear leaves it
            // hidden.
            this.RootNode.SetActive(this._StampEnable);
        }

        public void Hide()
        {
            this.RootNode.SetActive(false);
        }

        /// <summary>
        /// Stop comes before Play so that a stamp already animating in this slot starts
        /// "StampInOut" again from the beginning. When stamps are disabled, neither the sprite, the
        /// animation nor the sound is touched.
        /// </summary>
        public void StampCall(TagCmdStamp command,int slot)
        {
            if (this._StampEnable)
            {
                this.SpriteStamp[slot].spriteName = command.StampSpriteName;
                this.AnimationStamp[slot].Stop();
                this.AnimationStamp[slot].Play("StampInOut");
                AudioToolkitRequest.PlaySE(command.SELabel);
            }

        }
    }
}
