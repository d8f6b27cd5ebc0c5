/*
 * Runs one gacha purchase as a task. The caller sets the public fields before activation, and
 * OnActive passes them to RequestGacha.GachaBuy. Initialize runs as the success callback and hands
 * the drawn cards to TaskGachaResult, or returns to TaskGachaMenu when there is no card list.
 */
using System;
using System.Collections.Generic;

namespace SceneGacha
{
	/**
	 * @brief ガチャの購入
	 * @include TaskGachaMenu.cs
	 */
	public class TaskGachaBuy : TaskBase
	{
		GachaMenuPanel gachaMenu = null;
		
		private RequestGacha requestGacha = null;
		
		public int gachaStandId;
		public int gachaId;
		public int gachaRound;
		public int paymentType;
		public Int64 paymentValue;
		public int gachaChallengeStatus;
		public int paymentAmount;

		/**
		 * @brief ガチャ購入の初期化
		 */
		public override void	OnInitialize()
		{
		}
		
		/**
		 * @brief ガチャ購入の終了
		 */
		public override void	OnUnInitialize()
		{
		}
		
		/**
		 * @brief ガチャ購入処理:有効化
		 */
		public override void	OnActive()
		{
			// A new RequestGacha is created only when SetRequestGacha has not supplied one.
			if(requestGacha == null) requestGacha = new RequestGacha();
			requestGacha.GachaBuy(this.gachaStandId, this.gachaId, this.gachaRound, this.paymentType, this.gachaChallengeStatus, this.paymentAmount, this.paymentValue, Initialize);
		}
		
		/**
		 * @brief ガチャ購入処理:無効化
		 */
		public override void	OnDeactive()
		{
		}
		
		/**
		 * @brief 通信クラスの設定
		 * @param[in] RequestGacha リクエストガチャ
		 */
		public void	SetRequestGacha(RequestGacha requestGacha)
		{
			this.requestGacha = requestGacha;
		}
		
		/**
		 * @brief ガチャ結果情報の初期化
		 */
		public void Initialize(){
			List<GachaCard> gachaCards = requestGacha.getGachaCards();
			
			// coGachaBuy starts from an empty list and replaces it with the response's cards, so
			// null here means the response carried no card list.
			if(gachaCards == null)
			{
				// エラー時にガチャメインに戻る
				TaskGachaMenu task = taskSwitcher.GetTask<TaskGachaMenu>();
				taskSwitcher.SetActiveTask(task);
				return;
			}else
			{
				TaskGachaResult task = taskSwitcher.GetTask<TaskGachaResult>();
				task.gachaCards = requestGacha.gachaCards;
				// Only paymentType 1 marks the result as paid with gems; every other type sets
				// false.
				task.isPaymentGem = paymentType == 1 ? true : false;
				taskSwitcher.SetActiveTask(task);
			}
		}
	}
}
