/*
 * Fetches the strong-character campaign list. Request posts an empty body, and Receive lets
 * WebUtil.ResponseDataJson fill the caller's Response through the ref argument and returns the
 * result code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sollavo.Lib.Web.Api.Info
{
    public class StrongCampaign : Base
    {
        private const string API_URI = "/Info/StrongCampaign";

        public class Response
		{
			public List<CharacterStrongCampaignInfo> list;
		}

        /// <summary>
        /// 強キャラのキャンペーン情報をリクエストする
        /// </summary>
        public static void Request()
        {
            CommonRequest(API_URI, string.Empty, true);
        }

        /// <summary>
        /// 強キャラのキャンペーン情報を受信する
        /// </summary>
        /// <returns>強キャラのキャンペーン情報</returns>
        public static int Receive(ref Response receiver)
		{
			return WebUtil.ResponseDataJson<Response> (ref receiver);
        }
    }
}
