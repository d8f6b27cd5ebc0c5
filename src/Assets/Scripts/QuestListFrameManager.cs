/*
 * A lazily created singleton over the QuestLoader instance that returns frame data by type, for
 * quest lists and for area lists. The loader is fetched once, in the private constructor, so every
 * object GetInstanse returns holds that same loader.
 */
using UnityEngine;
using BraleTor.Csv;

namespace BraleTor.Loader
{
	/// <summary>
	/// クエストリストのフレーム読み込みのマネージャ(シングルトン
	/// </summary>
	public class QuestListFrameManager
	{
		/// <summary>ローダー</summary>
		private QuestLoader _Loader;

		/// <summary>コンストラクタ</summary>
		private QuestListFrameManager()
		{
			_Loader = QuestLoader.GetInstance ();
		}


		/// <summary>私のインスタンス</summary>
		private static QuestListFrameManager _Instanse = null;

		/// <summary>
		/// インスタンス取得.
		/// </summary>
		public static QuestListFrameManager GetInstanse()
		{
			if (_Instanse == null)
			{
				_Instanse = new QuestListFrameManager();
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
		/// フレームのデータを取得する
		/// </summary>
		public QuestListFrameData GetFrameQuest(int type)
		{
			// GetFrameQuest and GetFrameArea pass the same type value to two different loader
			// lookups, one for quest list frames and one for area list frames.
			return _Loader.GetQuestListFrame (type);
		}

		/// <summary>
		/// フレームのデータを取得する
		/// </summary>
		public QuestListFrameData GetFrameArea(int type)
		{
			return _Loader.GetQuestAreaListFrame (type);
		}
	}
}
