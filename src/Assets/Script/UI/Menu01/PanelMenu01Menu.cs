/*
 * Drives the menu screen panel and publishes itself through static properties set in Awake. Each
 * time it is enabled, it resets the back-button controller, hides the ranking button, cleans up
 * event data and points the back button at the quit dialog. SetTopic fills the topic banner from a
 * banner list and loads its image in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Game.GameEvent;

/// <summary>
/// メニュー画面のパネルを管理する
/// </summary>
public class PanelMenu01Menu : MonoBehaviour
{
	private static GameObject _GameObj;
	private static PanelMenu01Menu _Instance;

	public static GameObject GameObj { get { return _GameObj; } }
	public static PanelMenu01Menu Instance { get { return _Instance; } }

	void Awake() {
		_GameObj = gameObject;
		_Instance = this;
	}

	private void OnEnable()
	{
		BackButtonController.Reset();
		
		this.ShowRankingButton();

		this.CleanuUpEvent();

		BackButtonController.SetTarget(this.gameObject, "OnButtonBack");
	}

	private void ShowRankingButton()
	{
		GameObject objButton = Util.Find(gameObject, "Button_Ranking");
		objButton.SetActive(false);
	}

	// topic
	public void SetTopic(List<WebUtil.BannerInfo> bannerInfos)
	{
		WebUtil.BannerInfo topic = null;
		// ForEach keeps overwriting topic, so the last banner with banner_type 2 wins. With none,
		// the topic area is still shown but left unfilled.
		bannerInfos.ForEach(delegate(WebUtil.BannerInfo bannerInfo) {
			if (bannerInfo.banner_type == 2) {
				topic = bannerInfo;
			}
		});

		GameObject objTopic = transform.FindChild("Topic").gameObject;
		objTopic.SetActive(true);

		if (topic == null) {
			return;
		}

		main.SetLabelText("Label", topic.banner_message, objTopic);

		ButtonLink btnLink = transform.FindChild("Topic/BannerBase").GetComponent<ButtonLink>();
		if (btnLink == null) {
			btnLink = transform.FindChild("Topic/BannerBase").gameObject.AddComponent<ButtonLink>();
		}

		btnLink.linkURL = topic.banner_link;
		main.SetButtonMessage(btnLink.gameObject, "OnTopic", gameObject);

		StartCoroutine(this.SetTopicImage(objTopic, topic));
	}

	private IEnumerator SetTopicImage (GameObject objTopic, WebUtil.BannerInfo topic)
	{
		Texture2D texture = null;
		// The download is polled every frame. On success the texture is copied with Instantiate
		// and the downloaded one destroyed. The request is disposed whether or not it failed.
		WWW www = NGUITools.OpenURL(WebFunc.GetImageUrl("/Banner/" + topic.banner_img + ".png"));
		while (!www.isDone) {
			yield return 0;
		}
		
		if (www.error == null) {
			Texture2D loaded = www.texture;
			texture = (Texture2D)Instantiate(loaded);
			Destroy(loaded);
			objTopic.transform.FindChild("BannerBase/Image").GetComponent<UITexture>().mainTexture = texture;
		}
		www.Dispose();
	}

	private void OnTopic(GameObject topic)
	{
		topic.SendMessage("OnSelectButton");
	}
	

	private void CleanuUpEvent()
	{
		// Nothing is cleaned while no play event is open. Otherwise marathon and tower data are
		// cleaned up only for the kinds whose show event is no longer open.
		if (false == Manager.ExistsOpenPlayEvent())
		{
			return;
		}
		
		if (false == Manager.ExistsOpenShowMarathonEvent())
		{
			MarathonHelper.CleanUp();
		}

		if (false == Manager.ExistsOpenShowTowerEvent())
		{
			TowerHelper.CleanUp();
		}
	}
	
	private void OnButtonBack()
	{
		main.OpenApplicationQuitDialog();
	}
}
