/*
 * Runs IEnumerator routines for plain classes on one hidden MonoBehaviour that is created on first
 * use and kept across scene loads. Clear bumps this instance's generation, so its wrapped routines
 * stop at their next step while routines of other instances keep running.
 */
using UnityEngine;
using System.Collections;

// MonoBehaviourを持たないクラスのコルーチン
// シーンをまたいで残る実行用オブジェクトの上で、フレーム毎に進める
public class FrameCoroutine {
	private static Runner runner;
	private int generation;

	// コルーチンを開始する
	public void Start( IEnumerator routine ) {
		if( runner == null ) {
			GameObject obj = new GameObject( "FrameCoroutine" );
			GameObject.DontDestroyOnLoad( obj );
			runner = obj.AddComponent<Runner>();
		}
		runner.StartCoroutine( Run( routine, generation ) );
	}

	// このインスタンスで開始したコルーチンをすべて止める
	public void Clear() {
		++generation;
	}

	private IEnumerator Run( IEnumerator routine, int gen ) {
		while( gen == generation && routine.MoveNext() ) {
			yield return routine.Current;
		}
	}

	private class Runner : MonoBehaviour {
	}
}
