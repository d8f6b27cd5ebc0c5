/*
 * One notice as the server sends it. Raw fields are filled by the JSON reader, and read-only
 * properties return them, with the scene and type codes cast to the NotifyScene and NotifyType
 * enums without any range check.
 */
using System;

namespace Sollavo.Lib.Web.Api.Notify
{
	public class UserNotify
	{
		public int      userNotifyId;
		public int      notifyScene;
		public int      notifyType;
		public string   notifyDetail;
		public DateTime notifyBegin;
		public DateTime notifyEnd;
		public int      notifyOrder;
		public bool     isNotified;
		
		/// <summary>
		/// Posted back by Notify.Request.UserNotifyNotified to mark this notice read.
		/// </summary>
		public int UserNotifyId
		{
			get {
				return this.userNotifyId;
			}
		}
		public NotifyScene NotifyScene
		{
			get {
				return (NotifyScene)this.notifyScene;
			}
		}
		public NotifyType NotifyType
		{
			get {
				return (NotifyType)this.notifyType;
			}
		}
		public string NotifyDetail
		{
			get {
				return this.notifyDetail;
			}
		}
		public DateTime NotifyBegin
		{
			get {
				return this.notifyBegin;
			}
		}
		public DateTime NotifyEnd
		{
			get {
				return this.notifyEnd;
			}
		}
		public int NotifyOrder
		{
			get {
				return this.notifyOrder;
			}
		}
		public bool IsNotified
		{
			get {
				return this.isNotified;
			}
		}
	}
}
