/*
 * Holds the active GachaMain for the gacha scene as static state. Initialize sets it, Clear
 * empties it, and rootObject is read through it.
 */
using UnityEngine;

namespace SceneGacha
{
	public static class Context
	{
		public static GachaMain gachaMain
		{
			get;
			private set;
		}

		public static GameObject rootObject
		{
			get
			{
				return Util.FindRoot(gachaMain.gameObject);
			}
		}

		public static void Initialize(GachaMain gachamain)
		{
			gachaMain	  = gachamain;
		}

		public static void Clear()
		{
			gachaMain	  = null;
		}
	}
}
