/*
 * Drives the gacha menu task. On activation it finds the selected stand id and has RequestGacha
 * load the stand list. As the follow-up coroutine, it shows any pending purchase result, then
 * builds the banner poster and the menu panel from the stands. SwitchPanelMenu changes the
 * selected stand locally and rebuilds without a new request. ShowPanelRecommend loads the
 * recommend data into the recommend panel and clears the card lists afterward.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SceneGacha
{
	/**
	 * @brief ガチャメニュー
	 * @include RequestGacha.cs
	 * @include TaskBase.cs
	 * @include TaskGachaBuy.cs
	 */
	public class TaskGachaMenu : TaskBase
	{
		//	ガチャメニューのガチャ表示面
		//	ガチャメニューのおすすめアーツ表示面
		GachaMenuPanel gachaMenu = null;
		GachaRecommendPanel gachaRecommend = null;
		
		private RequestGacha requestGacha = null;
		/// <summary>
		/// Set only by the constructors and passed to every GachaList call.
		/// </summary>
		private bool IsTutorial;

		public TaskGachaMenu():
			base()
		{
			this.IsTutorial = false;
		}

		/// <summary>
		/// Passing true makes each ShowPanelMenu use the local tutorial stand instead of the server
		/// list.
		/// </summary>
		public TaskGachaMenu(bool isTutorlal)
		{
			this.IsTutorial = isTutorlal;
		}

		/**
		 * @brief ガチャメニューの初期化
		 */
		public override void	OnInitialize()
		{
			BackButtonController.Reset();

			// Reset always runs, so when mainObj is null no back target is registered.
			if (main.mainObj != null)
			{
				BackButtonController.SetTarget(main.mainObj.gameObject, "OnButtonGachaBack");
			}
		}
		
		/**
		 * @brief ガチャメニューの終了
		 */
		public override void	OnUnInitialize()
		{
		}
		
		/**
		 * @brief ガチャメニュー:有効化
		 */
		public override void	OnActive()
		{
			if(requestGacha == null)
				requestGacha = new RequestGacha();
			
			// 初回起動時はここが動く
			int gachaStandId = 0;
			// On the first activation the stands are still null, so stand id 0 is requested. Later
			// activations re-request the id of the selected stand, for example 110001 if that
			// stand is selected.
			var gachaStands = requestGacha.getGachaStands();
			if ( gachaStands != null && 0 < gachaStands.Count)
			{
				foreach( var item in gachaStands)
				{
					if( item.isSelect == false) continue;
					
					gachaStandId = item.gachaStandId;
					break;
				}
			}
			// ガチャメニュー処理開始
			ShowPanelMenu( gachaStandId);
		}
		
		/**
		 * @brief ガチャメニュー:無効化
		 */
		public override void	OnDeactive()
		{
			//ガチャメニュー側を無効化するだけでOK
			gachaMenu.UnInitialize();
		}
		
		/**
		 * @brief 通信クラスの設定
		 * @param[in] RequestGacha リクエストガチャ
		 */
		public void	SetRequestGacha(RequestGacha requestGacha)
		{
			this.requestGacha = requestGacha;
		}
		
		////=======================================================
		/**
		 * @brief ガチャメニュー:表示
		 */
		public void ShowPanelMenu(int gachaStandId){
			// ガチャリストを使用したガチャメニュー処理開始
			requestGacha.GachaList(gachaStandId, coInitializePanelMenu(), IsTutorial);
		}
		
		public void	SwitchPanelMenu(int gachaStandId)
		{
			// 編集操作用情報の作成
			List<GachaStand> gachaStands = new List<GachaStand>();
			// The loop below runs over a copy because putGachaStand removes from and inserts into
			// requestGacha's list, and changing a List during foreach over it throws.
			foreach(var item in requestGacha.getGachaStands())
			{
				gachaStands.Add(item);
			}
			
			foreach(var item in gachaStands)
			{
				// The items are the same objects held by requestGacha: the previously selected
				// stand is cleared and the stand with the given id is marked.
				if (item.isSelect)
				{
					item.isSelect = false;
					requestGacha.putGachaStand(item);
				}
				else if (item.gachaStandId == gachaStandId)
				{
					item.isSelect = true;
					requestGacha.putGachaStand(item);
				}
			}
			
			// Rebuilds the menu from the edited list without a network request.
			WebUtil.StartCorutine(coInitializePanelMenu());
		}
		
		/**
		 * @brief 列挙型:ガチャメニュー:表示
		 */
		private IEnumerator coInitializePanelMenu()
		{
			if(gachaMenu == null)						
				Util.FindAndGetComponent< GachaMenuPanel>( out gachaMenu, Context.gachaMain.gameObject, "PanelGachaMenu");
			
			// A result left by a purchase is shown when the menu is rebuilt, then cleared so it
			// appears only once.
			var gachaCards = requestGacha.getGachaCards();
			// ガチャ結果の表示を消す際にドロップが映らないように消す
			if( gachaCards != null && 0 < gachaCards.Count)
			{
				// Challenge results go to the ResultChallenge panel with the ids stored by
				// coGachaBuy, passing fixed values 4 and 1 for the payment type and challenge
				// status arguments.
				if (requestGacha.getPaymentType() == 4){
					GameObject resultPanel = Util.Find(Context.gachaMain.gameObject.transform.parent.gameObject, "ResultChallenge");
					var gachaResult = Util.GetComponent<ChallengeGachaResultPanel>(resultPanel);

					WebUtil.StartCorutine(gachaResult.coInitialize( gachaCards, requestGacha.getGachaId(), requestGacha.getGachaStandId(), requestGacha.getGachaRound(), 4, requestGacha.getPaymentValue(), 1, requestGacha.getPaymentAmount()));

					requestGacha.clearGachaCards();
				}
				else{
					GameObject resultPanel = Util.Find(Context.gachaMain.gameObject.transform.parent.gameObject, "Result");
					var gachaResult = Util.GetComponent<GachaResultPanel>(resultPanel);

					WebUtil.StartCorutine(gachaResult.coInitialize( gachaCards));

					requestGacha.clearGachaCards();
				}
			}

			var poster = Util.Find(Context.gachaMain.gameObject, "PanelBanner").GetComponent<Sollavo.Game.Gacha.GachaPoster>();
			poster.Initialize(requestGacha.gachaStands);

			// Awaiting the menu build keeps the wait panel up until the menu is ready, because
			// GachaList closes the panel after this coroutine.
			yield return WebUtil.StartCorutine(gachaMenu.coInitialize( requestGacha.gachaStands));
		}
		
		////=======================================================
		/**
		 * @brief おすすめアーツ表示
		 * 
		 * @param[in] int ガチャID
		 */
		public void ShowPanelRecommend(int gachaStandId){
			//おすすめアーツ処理開始
			requestGacha.GachaRecommend(
				gachaStandId,
				coInitializePanelRecommend()
				);
		}
		
		IEnumerator coInitializePanelRecommend(){
			if(gachaRecommend == null)	
			{
				GameObject recommendPanel = Util.Find(Context.gachaMain.gameObject.transform.parent.gameObject, "Recommended");
				gachaRecommend = Util.AddComponentIfNotExist<GachaRecommendPanel>(recommendPanel);
			}
			// The pickup and recommend lists are cleared only after the panel has finished
			// initializing; persList is kept.
			yield return WebUtil.StartCorutine(gachaRecommend.coInitialize(requestGacha.getPickupCards(), requestGacha.getRecommendCards(), requestGacha.getPersList()));
			requestGacha.ClearPickupCards();
			requestGacha.ClearRecommendCards();
		}
	}
}
