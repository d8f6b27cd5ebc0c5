// 重い処理を数フレームに分けて実行する。1フレームに使う時間を決めておき、超えたら次のフレームへ回す。
using System;
using System.Collections;
using UnityEngine;

namespace Sollavo.Lib.Etc
{
	public class FixedProcesser
	{
		/// <summary>
		/// process が false を返すまで (最大 maxCount 回) 繰り返す
		/// </summary>
		/// <param name="timePerFrame">1フレームに使う時間 (秒)</param>
		/// <param name="process">1回分の処理。続きがあれば true</param>
		public IEnumerator Exec(float timePerFrame, Func<bool> process, int maxCount)
		{
			float frameStart = Time.realtimeSinceStartup;
			for (int count = 0; count < maxCount; count++)
			{
				if (!process())
				{
					yield break;
				}
				if (timePerFrame <= Time.realtimeSinceStartup - frameStart)
				{
					yield return null;
					frameStart = Time.realtimeSinceStartup;
				}
			}
		}
	}
}
