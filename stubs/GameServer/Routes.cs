// The stand-in server's answers, one a path, each built from the state and the request.
using System;
using System.Collections.Generic;

namespace GameServer
{
	public sealed partial class Server
	{
		void Register()
		{
			Route("/Info/GameStatus", call => new Dictionary<string, object>
			{
				{ "gameRetire", false }, { "gameRetireMessage", "" }, { "gameRetireRedirectMessage", "" },
				{ "gameRetireRedirectUrl", "" }, { "gameRetireUserId", 0 }, { "showTitleUpdateScheduleButton", false },
			});
			Route("/User/UserCreate", call =>
			{
				User user = call.State.Create(call.Get("user_name"), call.Int("zip_id"));
				return new Dictionary<string, object> { { "login_id", user.login_id } };
			});
			Route("/User/UserLogin", call =>
			{
				User user = call.State.ByLogin(call.Get("login_id"));
				if (user == null)
				{
					return Error(201);
				}
				user.session = call.SetSession = Guid.NewGuid().ToString("N");
				user.login_num++;
				return new Dictionary<string, object> { { "user_id", user.user_id } };
			});
		}
	}
}
