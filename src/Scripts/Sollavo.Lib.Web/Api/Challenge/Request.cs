/*
 * Sends challenge calls to the server through Api.Base.CommonRequest as form bodies; the
 * per-course calls send a challenge_course_id. Replies to ChallengeConfirm, ChallengeClear and
 * ChallengeClick are read by the like-named Get methods of Challenge.Response.
 */
namespace Sollavo.Lib.Web.Api.Challenge
{
	public class Request : Api.Base
	{
		/// <summary>
		/// チャレンジ未確認の達成を取得
		/// </summary>
		public static void ChallengeChallengeConfirm(Sollavo.Lib.Web.Api.Challenge.Challenge challenge)
		{
			string url = "/Challenge/ChallengeConfirm";
			// The key is the course id, not challengeId; ChallengeClear and ChallengeClick build
			// the same body.
			string postdata = "challenge_course_id=" + challenge.ChallengeCourseId;
			Api.Base.CommonRequest (url, postdata, true);
		}
		/// <summary>
		/// チャレンジ未確認の達成を取得
		/// </summary>
		public static void ChallengeChallengeClear(Sollavo.Lib.Web.Api.Challenge.Challenge challenge)
		{
			string url = "/Challenge/ChallengeClear";
			string postdata = "challenge_course_id=" + challenge.ChallengeCourseId;
			Api.Base.CommonRequest (url, postdata, true);
		}
		/// <summary>
		/// チャレンジバナーをタップして確認する
		/// </summary>
		public static void ChallengeChallengeClick(Sollavo.Lib.Web.Api.Challenge.Challenge challenge)
		{
			string url = "/Challenge/ChallengeClick";
			string postdata = "challenge_course_id=" + challenge.ChallengeCourseId;
			Api.Base.CommonRequest (url, postdata, true);
		}
		/// <summary>
		/// チャレンジ未確認の達成を取得
		/// </summary>
		public static void ChallengeChallengeAchieve(int challengeCourseId)
		{
			string url = "/Challenge/ChallengeAchieve";
			// Takes the id as a plain int, so no Challenge record is needed.
			string postdata = "challenge_course_id=" + challengeCourseId;
			Api.Base.CommonRequest (url, postdata, true);
		}
		/// <summary>
		/// チャレンジ未確認の達成を全件confirmにする
		/// </summary>
		public static void ChallengeChallengeConfirmAll()
		{
			string url = "/Challenge/ChallengeConfirmAll";
			// Empty body; unlike the per-course calls, the last argument here is false.
			string postdata = string.Empty;
			Api.Base.CommonRequest (url, postdata, false);
		}
	}
}
