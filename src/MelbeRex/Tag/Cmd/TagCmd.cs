/*
 * Defines the concrete tag-battle commands that TagNetworkClient sends and receives, one class per
 * TagCmdType, each holding only the data its message needs. Each parameterless constructor sets
 * Type, and TagCmdBase.Decode's JsonMapper.ToObject uses it to build the object before filling its
 * public fields from JSON. The other constructors only fill fields. The response classes let the
 * host count one acknowledgement per device before it moves to the next phase.
 */
using System.Collections.Generic;

namespace MelbeRex.Tag.Cmd
{
    // バトル開始。両端末で共通の乱数表を配る
    public class TagCmdStartUp : TagCmdBase
    {
        /// <summary>
        /// The host fills this with 1000 values from 0 to 99999, so both devices draw from the same
        /// table.
        /// </summary>
        public List<int> Randoms;

        public TagCmdStartUp() : base(TagCmdType.START_UP) { }

        public TagCmdStartUp(List<int> randoms) : this()
        {
            Randoms = randoms;
        }
    }

    public class TagCmdStartUpResponse : TagCmdBase
    {
        public TagCmdStartUpResponse() : base(TagCmdType.START_UP_RESPONSE) { }
    }

    // ステップ開始 (Timestamp が新しいステップ番号)
    public class TagCmdStartTurn : TagCmdBase
    {
        public TagCmdStartTurn() : base(TagCmdType.START_TURN) { }
    }

    public class TagCmdStartTurnResponse : TagCmdBase
    {
        public TagCmdStartTurnResponse() : base(TagCmdType.START_TURN_RESPONSE) { }
    }

    // スーパーコンボ発動
    public class TagCmdScDone : TagCmdBase
    {
        /// <summary>
        /// The host relays SC_DONE to both devices, stamped with its current step.
        /// </summary>
        public int PlayerIndex;
        public int CharacterIndex;
        public int ScCost;

        public TagCmdScDone() : base(TagCmdType.SC_DONE) { }

        public TagCmdScDone(int playerIndex, int characterIndex, int scCost) : this()
        {
            PlayerIndex = playerIndex;
            CharacterIndex = characterIndex;
            ScCost = scCost;
        }
    }

    public class TagCmdScDoneResponse : TagCmdBase
    {
        public int PlayerIndex;
        public int CharacterIndex;
        public int ScCost;

        public TagCmdScDoneResponse() : base(TagCmdType.SC_DONE_RESPONSE) { }

        public TagCmdScDoneResponse(int playerIndex, int characterIndex, int scCost) : this()
        {
            PlayerIndex = playerIndex;
            CharacterIndex = characterIndex;
            ScCost = scCost;
        }
    }

    // 次に攻撃するキャラの選択
    public class TagCmdSelectChara : TagCmdBase
    {
        /// <summary>
        /// The host keeps CardIndex from the latest SELECT_CHARA of the step and uses it when it
        /// accepts END_TURN.
        /// </summary>
        public int CardIndex;
        public int ApCost;

        public TagCmdSelectChara() : base(TagCmdType.SELECT_CHARA) { }

        public TagCmdSelectChara(int cardIndex, int apCost) : this()
        {
            CardIndex = cardIndex;
            ApCost = apCost;
        }
    }

    // スタンプ (相手側にだけ届く)
    public class TagCmdStamp : TagCmdBase
    {
        public string SELabel;
        public string StampSpriteName;

        public TagCmdStamp() : base(TagCmdType.STAMP) { }

        public TagCmdStamp(string seLabel, string stampSpriteName) : this()
        {
            SELabel = seLabel;
            StampSpriteName = stampSpriteName;
        }
    }

    // ステップ終了時の戦闘状態 (両チームの全キャラのHP、SCゲージ、次のキャラ)
    public class TagCmdEndTurn : TagCmdBase
    {
        /// <summary>
        /// When PlayerIndex is 0 and the host has seen a SELECT_CHARA this step, the host replaces
        /// CurrentCharacterIndex with that selection before broadcasting.
        /// </summary>
        public int PlayerIndex;
        public int CurrentCharacterIndex;
        public List<int> Hps;
        public List<int> ScGauges;

        public TagCmdEndTurn() : base(TagCmdType.END_TURN) { }

        /// <summary>
        /// SendCommand overwrites the timestamp given here with the device's current step before
        /// sending.
        /// </summary>
        public TagCmdEndTurn(int playerIndex, int currentCharacterIndex, int timestamp, List<int> hps, List<int> scGauges) : this()
        {
            PlayerIndex = playerIndex;
            CurrentCharacterIndex = currentCharacterIndex;
            Timestamp = timestamp;
            Hps = hps;
            ScGauges = scGauges;
        }
    }

    public class TagCmdEndTurnResponse : TagCmdBase
    {
        public TagCmdEndTurnResponse() : base(TagCmdType.END_TURN_RESPONSE) { }
    }

    // ステップ終了の問い合わせ (終わった端末は END_TURN を返す)
    public class TagCmdRetry : TagCmdBase
    {
        /// <summary>
        /// The host resends RETRY every half second to any device that has not answered, until one
        /// device's END_TURN is accepted.
        /// </summary>
        public TagCmdRetry() : base(TagCmdType.RETRY) { }
    }
}
