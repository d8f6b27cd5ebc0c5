/*
 * JSON shape for a draw response whose result list is of UserData.UserCard, with the same header
 * fields as the other gacha responses.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace SceneGacha
{
	// 以下はインゲーム中でAPIを発行して引いた結果を表示する用に存在するだけだった
	internal class GachaBuyResp : JsonData
	{
		//=========================================================
		//変数
		//=========================================================
		public DateTime datetime;
		public string   result;
		public int      code;
		public string   client_version;
		public string   resource_version;
		public List<UserData.UserCard>   gacha_result;
	}
}
