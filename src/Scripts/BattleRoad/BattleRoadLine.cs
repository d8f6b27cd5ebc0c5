/*
 * Places, stretches and turns a line object so it runs between two map cells, and can fill its
 * slider from empty to full. SetObj or SetPos must be called first; they store the end points,
 * then set the position, scale and rotation in that order.
 */
using UnityEngine;
using System.Collections;

public class BattleRoadLine : MonoBehaviour 
{
	//===========================================================================
	// 変数
	//===========================================================================
	GameObject startObj;
	GameObject endObj;

	Vector3 s;
	Vector3 e;

	public float openTime = 0.5f;

	//===========================================================================
	// 基本処理
	//===========================================================================

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
	}
	/// <summary>
	/// 座標をオブジェクトで設定
	/// </summary>
	public void SetObj(GameObject start, GameObject end)
	{
		startObj = start;
		endObj = end;

		Vector3 s = startObj.transform.localPosition;
		Vector3 e = endObj.transform.localPosition;

		SetPos(s, e);
	}

	/// <summary>
	/// 座標のセット
	/// </summary>
	public void SetPos(Vector3 start, Vector3 end)
	{
		s = start;
		e = end;
		SetPos();
		SetLength();		
		SetRotate();
	}

	/// <summary>
	/// 位置の設定
	/// </summary>
	void SetPos()
	{
		// Lerp with t = 0 returns s, so the line is anchored at the start point and reaches the
		// end through its scale and rotation.
		Vector3 finalPos = Vector3.Lerp(s, e, 0);
		transform.localPosition = finalPos;
	}

	/// <summary>
	/// スケールのセット（ベースオブジェクトの長さを固定長とする）
	/// </summary>
	void SetLength()
	{
		Vector2 s2 = new Vector2(s.x, s.y);
		Vector2 e2 = new Vector2(e.x, e.y);

		// Only x and y are used, and the base object is treated as 10 units long. For example,
		// cells 150 units apart give an x scale of 15.
		float dist = Vector2.Distance(s2, e2);
		transform.localScale = new Vector3(dist / 10f, 1f, 1f);
	}

	/// <summary>
	/// 回転の設定
	/// </summary>
	void SetRotate()
	{
		Vector2 s2 = new Vector2(s.x, s.y);
		Vector2 e2 = new Vector2(e.x, e.y);

		Vector2 v = e2 - s2;
		// Atan2 gives the angle of the start-to-end direction; an end point straight above the
		// start gives 90 degrees.
		float rad = Mathf.Atan2(v.y, v.x);
		float degree =  rad * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Euler(new Vector3(1, 1, degree));
	}

	/// <summary>
	/// 開放
	/// </summary>
	public IEnumerator coOpen()
	{
		UISlider slider = Util.GetComponentInChildren<UISlider>(gameObject);

		float time = 0;
		while(true){
			time += Time.deltaTime;
			// Uses the same clamp as the cell gauge, timed by openTime; with the default 0.5 s,
			// 0.25 s in gives 0.5.
			float val = time / openTime;
			if(float.IsNaN(val)){
				val = 0f;
			} else if(float.IsInfinity(val)){
				val = 1f;
			}
			val = val > 1f ? 1f : val < 0f ? 0f : val;
			slider.sliderValue = val;
			if(time >= openTime){break;}
			yield return 0;
		}
	}
}
