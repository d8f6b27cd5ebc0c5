/*
 * Drives the mini-character exchange in the user creation tutorial. Initialize must run first. It
 * loads the CharacterMiniEvent scene additively, waits for its scene top to finish preparing, then
 * loads the exchange command data from a CSV. FirstAnime plays event 1 from that data, and
 * SecondAnime plays event 2. After event 2, SecondAnime ends the scene through Destroy and then
 * runs its callback.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SollaVan.Loader;

namespace SollaVan.UserCreate
{
    /// <summary>
    /// ユーザー作成のチュートリアルで掛け合いについて扱うスクリプト。
    /// </summary>
    public class MiniCharaEvent : MonoBehaviour
    {
        CharacterMiniEventSceneTop _CharacterMiniEvent;

        CommandCharaLoader _Loader;

        public IEnumerator Initialize()
        {
            var ao = Application.LoadLevelAdditiveAsync("CharacterMiniEvent");
            yield return ao;
            DebugTool.Log("ミニキャラシーン読み込み完了");

            bool isLoading = true;
            _CharacterMiniEvent = Util.GetComponent<CharacterMiniEventSceneTop>(
                Util.FindActive("CharacterMiniEventSceneTop", true), true);
            _CharacterMiniEvent.ReadyAnimation(new CharacterMiniEventInfo(), () =>
            {
                isLoading = false;
            }
            );
            // ReadyAnimation reports completion only through its callback, so the loop waits one
            // frame at a time until the callback clears the flag.
            while (isLoading)
            {
                yield return 0;
            }
            DebugTool.Log("ミニキャラシーン準備完了");

            _Loader = new CommandCharaLoader();
            yield return StartCoroutine(_Loader.Loading("/Resources/Tutorial/Command/usercreate_chara.csv"));

            DebugTool.Log("掛け合いデータ読み込み完了");
        }

        public void Destroy()
        {
            _CharacterMiniEvent.EndAnimation(() =>
            {
                // Called with a GameObject, this resolves to Unity's Object.Destroy. It removes
                // the scene top only after its end animation completes.
                Destroy(_CharacterMiniEvent.gameObject);
            });
        }

        public void FirstAnime(System.Action action)
        {
            // The callback is optional; a null action is skipped.
            _CharacterMiniEvent.StartAnimation(
                _Loader.GetMiniCharaEvent(1), () =>
            {
                if (action != null)
                {
                    action();
                }
            });
        }

        public void SecondAnime(System.Action action)
        {
            _CharacterMiniEvent.StartAnimation(
                _Loader.GetMiniCharaEvent(2), () =>
                {
                    Destroy();
                    if (action != null)
                    {
                        action();
                    }
                });
        }
    }
}
