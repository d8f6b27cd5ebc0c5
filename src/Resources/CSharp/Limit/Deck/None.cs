/*
 * Deck limit that accepts any deck. It is constructed with a limit value of 0, and Check always
 * returns true. When a selector is given, Check first registers the error display with an empty
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sollavo.Lib.Limit.Deck
{
    /// <summary>
    /// 制限無し
    /// </summary>
    public class None : Base
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public None() : base(0)
        {
        }

        /// <summary>
        /// チェック
        /// </summary>
        /// <returns></returns>
        public override bool Check(global::Deck deck, Mate _mate = null, DeckSelecter selecter = null)
        {
            // Without a selector, only the passing result is returned.
            if (selecter != null)
            {
                // エラー表示用ボタンを登録
                SetErrorFace(selecter, new Dictionary<int, int>());
            }

            return true;
        }
    }
}
