/*
 * Plays the objects in SceneList in order, turning each on and waiting while its Animation plays;
 * the previous one is hidden only when the next appears. Start calls Play, and Play ignores calls
 * while a run is in progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SceneTest : MonoBehaviour {
	// SceneList の番号: ロゴ、オープニング (Title2 はここでタップされたらスキップする)、タイトル画面の場面
	public enum SCENE { LOGO, OPENING, TITLE }
	
	public List<GameObject> SceneList;
	public int skip;
	public Action<int> action;
	public int now_scene;


	void Start() {
        Play();
	}
	
	void Update() {
		
	}

    void Awake() {
      if (SceneList == null)
      {
        SceneList = new List<GameObject>();
      }
      isPlaying = false;
    }
    public bool isPlaying { get; private set; }

	void OnEnable() {
	}

	private IEnumerator PlayScene() {
        isPlaying = true;

        foreach (GameObject scene in SceneList) {
			if( scene ) {
				scene.SetActive( false );
			}
		}
		
		GameObject old = null;
		now_scene = 0;
		if( action != null ) {
			action( now_scene );
		}
		foreach( GameObject scene in SceneList ) {
			// Entries whose index is below skip are passed over, and raising skip during a run
			// ends the current wait. With three scenes and skip 1, action gets 0, 1, 2 and 3,
			// scenes 1 and 2 are shown, and scene 2 stays active.
			if( scene && now_scene >= skip ) {
				if( old ) {
					old.SetActive( false );
				}
				scene.SetActive( true );
				Animation anime = scene.GetComponent<Animation>();
				if( anime ) {
					scene.animation.Play();
					while( scene.animation.isPlaying && now_scene >= skip ) {
						yield return 0;
					}
				}
				old = scene;
			}
			
			now_scene++;
			if( action != null ) {
				action( now_scene );
			}
		}

        isPlaying = false;
	}
	
	public void Play() {
      if (!isPlaying) {
        StartCoroutine( PlayScene() );
      }
	}
}
