/*
 * Holds the settings handed in to start a skit: an empty parameter object and a list of users. The
 * constructor fills the list with two default user entries, each with an unset character id.
 */
using System.Collections.Generic;

// スキット用の情報クラス
public class CharacterEventInfo
{
	// パラメータ。クラスを分けるかは少し検討
	public CharacterEventParameter	Parameter;
	public List<CharacterEventUser>	Users;


	// コンストラクタ
	public CharacterEventInfo()
	{
		Parameter	= new CharacterEventParameter();
		Users		= new List<CharacterEventUser>();
		Users.Add( new CharacterEventUser() );
		Users.Add( new CharacterEventUser() );
	}


	// パラメータがいるかわからないので、サブクラスで
	public class CharacterEventParameter
	{
		public CharacterEventParameter()
		{
		}
	}


	// ユーザパラメータも、いるかわからないので
	public class CharacterEventUser
	{
		public CharacterID	CharaId;

		public CharacterEventUser()
		{
		}
	}
}
