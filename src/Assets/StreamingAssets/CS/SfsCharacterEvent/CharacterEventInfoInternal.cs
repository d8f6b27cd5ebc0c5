/*
 * Static store of the request list the skit runs. Initialize and Clear both just replace it with a
 * new empty list, and Initialize does not use its info argument.
 */
using UnityEngine;
using System.Collections.Generic;			// リスト扱うので

namespace SfsCharacterEvent
{
	// スキット用の<内部>情報クラス(static)
	public static class CharacterEventInfoInternal
	{
		// 実行したいリクエスト情報
		public static List<CharacterEventRequest>	Requests;	// リクエスト格納


		// セット
		public static void Initialize( CharacterEventInfo info )
		{
			Requests				= new List<CharacterEventRequest>();
		}


		// 関数名そのまま
		public static void Clear()
		{
			Requests				= new List<CharacterEventRequest>();
		}
	}
}
