/*
 * CoLoadScene adds the "EventTower" scene, clones the four tower panels under the menu anchor,
 * waits until every clone exists and destroys the active "UIRootTower" object a frame later.
 * CoShowTop runs this behind the loading panel, shows the back panel and then the top panel, and
 * logs the visit. CleanUp clears the tower response and destroys the panels, while Hide only
 * deactivates them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sollavo.Lib.Web.Api.Info;
using Sollavo.Lib.Web.Api;
using SfsCharacterStrongCampaign;

public class TowerHelper {
	public static IEnumerator CoLoadScene() {
		AsyncOperation async = Application.LoadLevelAdditiveAsync( "EventTower" );
		yield return async;

		TowerTopPanel.Instantiate( main.objectAnchorMenu );
		TowerDetailPanel.Instantiate( main.objectAnchorMenu );
		TowerRewardPanel.Instantiate( main.objectAnchorMenu );
		TowerBackPanel.Instantiate(main.objectAnchorMenu);

		while( TowerTopPanel.GameObj == null ||
		       TowerDetailPanel.GameObj == null ||
		       TowerRewardPanel.GameObj == null ||
		       TowerBackPanel.GameObj == null ) {
			yield return 0;
		}
		yield return 0;
		// The top panel's clone is parented to the menu anchor, so destroying the template root
		// does not take it along.
		UnityEngine.Object.Destroy( Util.FindActive( "UIRootTower", true ) );
	}

	public static void CleanUp() {
		Sollavo.Lib.Web.Api.Tower.Response.Clear();

		TowerTopPanel.Destroy();
		TowerDetailPanel.Destroy();
		TowerRewardPanel.Destroy();
		TowerBackPanel.Destroy();
	}

	public static void ShowTop( MasterDBGameEvent.Row gameEvent ) {
		main.mainObj.StartCoroutine( CoShowTop( gameEvent ) );
	}

	public static IEnumerator CoShowTop( MasterDBGameEvent.Row gameEvent ) {
		main.SetNowLodingPanel( true );
		yield return main.mainObj.StartCoroutine( CoLoadScene() );
		
		TowerBackPanel.Instance.Show();

		yield return main.mainObj.StartCoroutine( TowerTopPanel.Instance.Show( gameEvent ) );

		// Logging and hiding the loading panel also happen when TowerTopPanel.Show only showed the
		// not-open dialog.
		yield return main.mainObj.StartCoroutine( Logging.Call( LoggingType.GameEventTowerTop, gameEvent.game_event_id.ToString() ) );

		main.SetNowLodingPanel( false );
	}



	public static void Hide() {
		TowerTopPanel.Instance.Hide();
		TowerDetailPanel.Instance.Hide();
		TowerRewardPanel.Instance.Hide();
		TowerBackPanel.Instance.Hide();
	}
}
