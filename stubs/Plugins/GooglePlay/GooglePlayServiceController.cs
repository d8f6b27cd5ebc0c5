// Stand-in for the Google Play game services controller: the service is there (isStart), but nobody can sign in
// here, so a sign-in fails, the player stays signed out, and the achievements the game reports are not sent.
using System;
using System.Collections.Generic;

public class GooglePlayServiceController
{
	public static readonly GooglePlayServiceController instance = new GooglePlayServiceController();

	public bool isStart
	{
		get { return true; }
	}

	public bool isLogin { get; private set; }

	public void Login(Action<bool> callback)
	{
		isLogin = false;
		if (callback != null)
		{
			callback(false);
		}
	}

	public void Logout()
	{
		isLogin = false;
	}

	// Signed out: there is no achievement list to show, and achievements are not sent.
	public void ShowAchievement()
	{
	}

	public void StreetClear(int questId, int areaNumber)
	{
	}

	public void CharacterClear(List<int> characterTypes)
	{
	}

	public void SCFinish()
	{
	}

	public void NoDamage()
	{
	}

	public void BlueTooth()
	{
	}
}
