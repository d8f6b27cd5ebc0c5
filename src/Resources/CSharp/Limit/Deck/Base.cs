/*
 * Abstract deck limit that stores one limit value; subclasses implement Check and may call
 * SetErrorFace to toggle the per-slot error markers on a DeckSelecter.
 */
using System.Collections.Generic;

namespace Sollavo.Lib.Limit.Deck
{
    // デッキ制限の基底クラス
    public abstract class Base
    {
        // 制限値
        protected int _limitValue;

        public Base(int limitValue)
        {
            _limitValue = limitValue;
        }

        // デッキ(とメイト)が制限を満たすか。selecterが渡されたら、カードごとのエラー表示もする
        public abstract bool Check(global::Deck deck, Mate mate = null, DeckSelecter selecter = null);

        // デッキ選択画面のカードごとのエラー表示を切り替える
        // errors: エラーのあるカード枠の番号(ErrorFacesの添字)と、その制限値
        protected void SetErrorFace(DeckSelecter selecter, Dictionary<int, int> errors)
        {
            // Every ErrorFaces entry is set, so slots missing from errors are switched off and an
            // empty dictionary clears all markers.
            for (int i = 0; i < selecter.ErrorFaces.Count; i++)
            {
                selecter.ErrorFaces[i].SetActive(errors.ContainsKey(i));
            }
        }
    }
}
