/*
 * Randomly twinkles four sparkle sprites under this object. Init finds and hides Sprite (kira01)
 * to (kira04). Each frame, Update hides sparkles whose sprite animation has finished. With a
 * chance of one in pers, it then restarts one random idle sparkle that differs from the last one
 * picked.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginBonusShining : MonoBehaviour {

	static System.Random rand = new System.Random();

	List<GameObject> shiningList;
	int lastSelect;
	bool isInit = false;

	/// <summary>
	/// With the default 15, rand.Next(15) returns 0 to 14, so a new sparkle is tried on about one
	/// frame in fifteen. A value of 1 or 0 tries every frame.
	/// </summary>
	public int pers = 15;

	// Use this for initialization
	void Start () {
		this.Init();

	}

	void Init()
	{
		if (this.isInit)
		{
			return;
		}

		this.shiningList = new List<GameObject>();
		for (int i=1; i<=4; ++i)
		{
			GameObject sitem = Util.Find(this.gameObject, string.Format("Sprite (kira{0:00})", i));
			this.shiningList.Add(sitem);

			sitem.SetActive(false);
		}

		this.lastSelect = -1;
		this.isInit = true;
	}
	
	// Update is called once per frame
	void Update () {
		for (int i=0; i<this.shiningList.Count; ++i)
		{
			GameObject obj = this.shiningList[i];

			if (!obj.activeSelf)
			{
				continue;
			}
			
			UISpriteAnimation sAnim = obj.GetComponent<UISpriteAnimation>();
			if (!sAnim.isPlaying)
			{
				obj.SetActive(false);
			}
		}

		int next = rand.Next(pers);

		if (next != 0)
		{
			return;
		}

		// A pick equal to lastSelect, or one that is still active, just waits for a later frame.
		int selindex = rand.Next(this.shiningList.Count);
		if (selindex == this.lastSelect)
		{
			return;
		}


		GameObject selobj = this.shiningList[selindex];
		if (selobj.activeSelf)
		{
			return;
		}


		this.lastSelect = selindex;

		selobj.SetActive(true);
		selobj.GetComponent<UISpriteAnimation>().Reset();
	}
}
