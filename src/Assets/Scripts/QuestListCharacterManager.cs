/*
 * A lazily created singleton that forwards character image lookups by id to the QuestLoader
 * instance taken when it is first built. Because the constructor is private, GetInstanse is the
 * only way to obtain it.
 */
using UnityEngine;
using BraleTor.Csv;

namespace BraleTor.Loader
{
	/// <summary>
	/// クエストリストのキャラクター画像読み込みのマネージャ(シングルトン
	/// </summary>
	public class QuestListCharacterManager
	{
		/// <summary>ローダー</summary>
		private QuestLoader _Loader;

		/// <summary>コンストラクタ</summary>
		private QuestListCharacterManager()
		{
			_Loader = QuestLoader.GetInstance ();
		}


		/// <summary>私のインスタンス</summary>
		private static QuestListCharacterManager _Instanse = null;

		/// <summary>
		/// インスタンス取得.
		/// </summary>
		public static QuestListCharacterManager GetInstanse()
		{
			// The first call creates the instance; later calls return that same object.
			if (_Instanse == null)
			{
				_Instanse = new QuestListCharacterManager();
			}
			return _Instanse;
		}

		/// <summary>
		/// ローダーの取得
		/// </summary>
		public QuestLoader Loader 
		{
			get
			{
				return _Loader;
			}
		}

		/// <summary>
		/// キャラクター情報を取得
		/// </summary>
		public QuestCharacterImageData GetCharacterImage(int characterId)
		{
			return _Loader.GetQuestCharacterImage (characterId);
		}
	}
}
