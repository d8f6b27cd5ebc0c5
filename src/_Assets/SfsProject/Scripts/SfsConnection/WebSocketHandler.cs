/*
 * Wraps a Socket.IO client so that a room owner and one partner can pair up and exchange text
 * messages, for callers that poll it each frame. Connect stores the URL, the ids and the room key,
 * then builds a fresh client, queue and state and starts the connection. When the socket opens,
 * the handler sends an entry request. Each incoming "message" event carries JSON strings, which
 * are dispatched by their "api" field to handlers that move the connection state or queue
 * payloads. Callers send with Write and drain with Read, and IsConnected turns true only in
 * ConnectedPartner. Disconnect closes the socket and clears the queue, and Destroy also disposes
 * the client.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using LitJson;
using Sollavo.Lib.WebSocket.Api;
using SocketIOClient;

namespace SfsConnection
{
	public class WebSocketHandler : MonoBehaviour, IConnectionHandler
	{
		/// <summary>
		/// The owner goes None, then JoinedRoom on the entry response, then ConnectedPartner when a
		/// partner's entry arrives, and back to JoinedRoom when the partner exits; a non-owner goes
		/// straight from None to ConnectedPartner, and to Disconnected on exit.
		/// </summary>
		public enum ConnectionState
		{
			None = 0,
			ConnectedServer,				// サーバへの接続が完了している。
			JoinedRoom,						// ルームに入室している。

			ConnectedPartner,               // 対戦相手と接続されている

			Disconnected,					// 切断された。
			NoneMax,
		}

		public string Url;								// 接続先
		public bool Connecting;							// 接続中
		public int OwnerUserId;							// ルームオーナーのユーザーID
		public int ConnectedUserId;						// 接続完了しているユーザーのID
		public string LoginId;							// ログインに使うID
		/// <summary>
		/// Copied from the private state every frame in Update so it shows in the Inspector;
		/// writing to it changes nothing.
		/// </summary>
		public ConnectionState ConnectionStateForEditor;
		public bool IsLog;								// ログを出力する
		public string RoomKey;							// ルームのキー

		/// <summary>
		/// Created anew by each _Connect, filled by ProcSend and drained by Read; Destroy sets it
		/// to null, which is why the readers check for null.
		/// </summary>
		private Queue<string>	_Messages;              // 受信用のメッセージキュー
		private SocketIOClient.Client _SocketIOClient;
		private ConnectionState _ConnectionState;
		private bool _IsOwner;  // ルームオーナーの事を示すフラグ

		/// <summary>
		/// True only for JoinedRoom and ConnectedPartner; every other state gives false.
		/// </summary>
		public bool IsWaitState{ get { switch( _ConnectionState ) { case ConnectionState.JoinedRoom: case ConnectionState.ConnectedPartner: return true; default: return false; } } }

		void Start()
		{
		}

		void Update()
		{
			// Recomputed every frame, so it is true only while the socket is connected and a
			// partner is paired.
			Connecting = IsConnected();
			ConnectionStateForEditor = _ConnectionState;
		}

		void OnApplicationPause( bool pauseStatus )
		{
			// Only going into pause with a live socket disconnects; resuming does nothing here.
			if( Useable() && pauseStatus )
			{
				Disconnect();
				LogError( "WS接続中にポーズされたので、通信を切断します。" );
			}
		}

		void OnApplicationQuit()
		{
			Disconnect();
		}

		// このクラスを使用できるか
		public bool Useable()
		{ 
			// A null client, before Connect or after Destroy, counts as unusable.
			return _SocketIOClient != null ? _SocketIOClient.IsConnected : false;
		}


		// 対戦相手とも接続中か
		public bool IsConnected()
		{
			if( Useable() )
			{
				return ( _ConnectionState == ConnectionState.ConnectedPartner );
			}
			return false;
		}

		// データの送信
		public void Write( string message )
		{
			// The payload is wrapped with the login id and owner id and serialized to JSON before
			// sending.
			Sollavo.Lib.WebSocket.Api.Json.Client.Send data = new Sollavo.Lib.WebSocket.Api.Json.Client.Send( LoginId, OwnerUserId, message );
			string json = JsonMapper.ToJson( data );
			_Write( json );
		}

		// データの送信
		private void _Write( string json )
		{
			// When the socket is not connected, the JSON is dropped without an error.
			if( Useable() )
			{
				_SocketIOClient.Send( json );
			}
		}


		// データの受信
		public string Read()
		{
			// Returns messages oldest first, one per call, and returns null when the queue is
			// empty or gone.
			if( _Messages != null && _Messages.Count > 0 )
			{
				return _Messages.Dequeue();
			}
			return null;
		}

		// 受信データをキューに持っているか
		public bool IsReadExist()
		{
			return _Messages != null && _Messages.Count > 0;
		}

		// 削除
		public void Destroy()
		{
			Disconnect();
			// Disconnect runs first so Close precedes Dispose; nulling the reference makes Useable
			// false afterwards.
			if( _SocketIOClient != null )
			{
				_SocketIOClient.Dispose();
				_SocketIOClient = null;
			}

			if( _Messages != null )
			{
				_Messages = null;
			}
		}

		// 切断
		public void Disconnect()
		{
			// サーバとの接続を切断
			if( _SocketIOClient != null )
			{
				_SocketIOClient.Close();
			}

			// 受信キューのクリア
			if( _Messages != null )
			{
				// Received but unread messages are discarded here.
				_Messages.Clear();
			}
			// 状態をリセット
			_ConnectionState = ConnectionState.Disconnected;
		}

		// 接続
		public bool Connect( string url, int ownerUserId, string loginId, string roomKey )
		{
			Url = url;
			OwnerUserId = ownerUserId;
			LoginId = loginId;
			RoomKey = roomKey;
			// Ownership is decided by comparing ids: an owner id of 42 and a logged-in user id of
			// 42 make this client the owner.
			_IsOwner = (OwnerUserId == UserData.userData.info.user_id);
			return _Connect();
		}

		// 実際の接続処理
		private bool _Connect()
		{
			Log( string.Format( "WS接続を開始します < {0} >", Url ) );
			try
			{
				// WebSocketClientの生成
				_SocketIOClient = new Client( Url );

				// Each attempt resets the queue, the state and ConnectedUserId, and the handlers
				// are attached before Connect is called.
				_Messages = new Queue<string>();
				_ConnectionState = ConnectionState.None;
				ConnectedUserId = 0;
				_SocketIOClient.Opened += OnOpen;
				_SocketIOClient.Message += OnMessage;
				_SocketIOClient.SocketConnectionClosed += OnClose;
				_SocketIOClient.Error += OnError;
				DebugTool.Log("ここまできてる？");
				_SocketIOClient.Connect();
			}
			catch( Exception e )
			{
				// A thrown exception tears down whatever was built and returns false; a true
				// result means only that connecting started.
				LogError( string.Format( "WS接続時に例外が発生しました: {0}", e.Message ) );
				Destroy();
				return false;
			}
			return true;
		}

		private void OnOpen( object sender, EventArgs e )
		{
			// 接続したよ
			Log( string.Format( "接続できました < {0} >", Url ) );

			// WebSocketServerに接続情報を送信
			Sollavo.Lib.WebSocket.Api.Json.Client.Entry data = new Sollavo.Lib.WebSocket.Api.Json.Client.Entry( LoginId, OwnerUserId, RoomKey );
			string json = JsonMapper.ToJson( data );
			// The reply to this entry request is ResEntry, which sets the state.
			_Write( json );
		}
		
		private void OnMessage( object sender, MessageEventArgs e )
		{
			Log( string.Format( "{0}", e.Message.Event ) );
			// Events with other names are only logged.
			if( e != null && e.Message.Event == "message" )
			{
				// テキストメッセージ受信
				string text = e.Message.MessageText;
				Log( string.Format( "テキストメッセージを受信しました: {0}", text ) );

				JsonData jsonData = GetJsonData( text );
				if( jsonData == null )
				{
					LogError( "JSONに変換できないメッセージを受信しました。" );
					return;
				}

				// "args" is an array of JSON-encoded strings, each parsed on its own; a bad
				// element is skipped while the rest still run.
				JsonData args = jsonData["args"];
				for ( int i = 0 ; i < args.Count ; i++ )
				{
					string json = (string)args[i];
					JsonData jsonArgs = GetJsonData( json );
					if( jsonArgs == null )
					{
						LogError( "JSONに変換できないメッセージを受信しました。" );
						continue;
					}

					// When parsing fails these yield None; ServerApi.None matches no case, so that
					// element is ignored.
					ApiStatus apiStatus = GetStatus( jsonArgs );
					ServerApi serverApi = GetServerApi( jsonArgs );
					Log( string.Format( serverApi.ToString() ) );

					switch( serverApi )
					{
					case ServerApi.ResEntry:        ProcResEntry( jsonArgs, apiStatus ); break;
					case ServerApi.ResSend:         ProcResSend( jsonArgs, apiStatus ); break;
					// ResReady is routed to ProcResSend, which only logs a non-ok status.
					case ServerApi.ResReady:        ProcResSend( jsonArgs, apiStatus ); break;
					case ServerApi.Send:            ProcSend( jsonArgs, apiStatus ); break;
					case ServerApi.Entry:           ProcEntry( jsonArgs, apiStatus ); break;
					case ServerApi.Exit:            ProcExit( jsonArgs, apiStatus ); break;
					}
				}
			}
		}

		private void OnError( object sender, SocketIOClient.ErrorEventArgs e )
		{
			LogError( string.Format( "エラーが発生しました: {0}", e.Message ) );
			LogError( string.Format( "{0}", e.Exception.StackTrace ) );
		}

		private void OnClose( object sender, EventArgs e )
		{
			Log( string.Format( "接続が解除されました" ) );
		}

		// API結果ステータスによって処理を追加
		private bool CheckApiStatusOk( ApiStatus apiStatus )
		{
			// Ok and both room-member notifications pass; any other value fails, including None
			// and undefined numbers.
			switch( apiStatus )
			{
			case ApiStatus.Ok:				            return (true); 
			case ApiStatus.RoomMemberJoin: // ルームへの入室通知
			case ApiStatus.RoomMemberExit: // ルームからの退室通知
				return true;
			default: return false;
			}
		}

		private void ProcResEntry( JsonData jsonData, ApiStatus apiStatus)
		{
			if( !CheckApiStatusOk( apiStatus ) )
			{
				LogError( string.Format( "ResEntry ステータスコードがエラーでした。[{0}]", apiStatus.ToString() ) );
				// A failed entry response ends the session.
				Disconnect();
				return;
			}

			// オーナーは相手の入室を待つ
			if ( _IsOwner )
			{
				_ConnectionState = ConnectionState.JoinedRoom;
			} 
			// 相手ユーザのみ自分が入室したと同時に接続完了
			else
			{
				_ConnectionState = ConnectionState.ConnectedPartner;
			}
		}

		private void ProcResSend( JsonData jsonData, ApiStatus apiStatus)
		{
			if( !CheckApiStatusOk( apiStatus ) )
			{
				LogError( string.Format( "ステータスコードがエラーでした。[{0}]", apiStatus.ToString() ) );
				return;
			}
		}

		private void ProcResReady( JsonData jsonData, ApiStatus apiStatus)
		{
			if( !CheckApiStatusOk( apiStatus ) )
			{
				LogError( string.Format( "ステータスコードがエラーでした。[{0}]", apiStatus.ToString() ) );
				Disconnect();
				return;
			}
		}
		
		public void ProcSend( JsonData jsonData, ApiStatus apiStatus)
		{
			if( !CheckApiStatusOk( apiStatus ) )
			{
				LogError( string.Format( "ステータスコードがエラーでした。[{0}]", apiStatus.ToString() ) );
				return;
			}

			// A missing or non-string "msg" makes GetMsg return null, so nothing is queued.
			string msg = GetMsg( jsonData );
			if( msg == null )
			{
				LogError( "メッセージの取得に失敗しました" );
				return;
			}
			_Messages.Enqueue( msg );
		}

		private void ProcEntry( JsonData jsonData, ApiStatus apiStatus ) // ルームへの入室通知
		{
			if( !CheckApiStatusOk( apiStatus ) )
			{
				LogError( string.Format( "ステータスコードがエラーでした。[{0}]", apiStatus.ToString() ) );
				return;
			}

			// 接続したユーザのIDを取得
			int userId = GetUserId( jsonData );
			// Ids of 0 or less are rejected, including the 0 that GetUserId returns on failure.
			if( userId > 0 )
			{
				// 接続したユーザーを取得出来たらとりあえず目印に入れておく ただしオーナーは無理だぞ
				ConnectedUserId = userId;
			}
			else
			{
				LogError( "IDが取得できないユーザがログインしてしまった。" );
				return;
			}

			// ルームの管理者なら通常はここには来ない・・・ と思ったけど 一応。
			if ( _IsOwner )
			{
				// 接続完了したユーザーを取得した段階で接続完了
				_ConnectionState = ConnectionState.ConnectedPartner;
			}
			// オーナー以外なら
			else
			{
				LogWarning( "オーナー以外に入者の通知がくることはないはずだが・・・・" );
			}
		}

		private void ProcExit( JsonData jsonData, ApiStatus apiStatus ) // ルームからの退室通知
		{
			// 退室したユーザのIDを取得
			int userId = GetUserId( jsonData );
			// The status is not checked here; only a valid user id is required.
			if( userId <= 0 )
			{
				LogError( "IDが取得できないユーザがいなくなった・・・" );
				return;
			}

			// ルームの管理者なら
			if ( _IsOwner )
			{
				// 接続完了ユーザーがいなくなったので、まだ接続してないよ状態に
				_ConnectionState = ConnectionState.JoinedRoom;
			}
			// 相手ユーザなら
			else
			{
				Disconnect();
			}
		}

		private JsonData GetJsonData( string json )
		{
			try
			{
				// Parse exceptions are logged and turned into null so callers can skip the input.
				return JsonMapper.ToObject( json );
			}
			catch( Exception e )
			{
				LogError( "ソケットサーバから取得したメッセージをJSONに変換中にエラーが発生しました。" );
				LogError( string.Format( "{0}", e.Message ) );
				return null;
			}
		}

		private ServerApi GetServerApi( JsonData jsonData )
		{
			try
			{
				string api = (string)jsonData["api"];
				// The name must match an enum member exactly, for example "ResEntry"; unknown or
				// missing names fall back to None.
				return (ServerApi)Enum.Parse( typeof( ServerApi ), api );
			}
			catch( Exception e )
			{
				LogError( string.Format( "Enumへの変換中にエラーが発生しました。[{0}]", e.Message ) );
				return ServerApi.None;
			}
		}

		private ApiStatus GetStatus( JsonData jsonData )
		{
			try
			{
				// An integer outside the defined values still casts without throwing, and later
				// fails CheckApiStatusOk.
				int status = (int)jsonData["status"];
				return (ApiStatus)status;
			}
			catch( Exception e )
			{
				LogError( string.Format( "enumへの変換中にエラーが発生しました。[{0}]", e.Message ) );
				return ApiStatus.None;
			}
		}

		private string GetMsg( JsonData jsonData )
		{
			try
			{
				string msg = (string)jsonData["msg"];
				return msg;
			}
			catch( Exception e )
			{
				LogError( string.Format( "Enumへの変換中にエラーが発生しました。[{0}]", e.Message ) );
				return null;
			}
		}

		private int GetSendUserId( JsonData jsonData )
		{
			try
			{
				int id = (int)jsonData["send_user_id"];
				return id;
			}
			catch( Exception e )
			{
				LogError( string.Format( "エラーが発生しました。[{0}]", e.Message ) );
				return 0;
			}
		}

		private int GetUserId( JsonData jsonData )
		{
			try
			{
				// 0 signals failure to callers, which treat any id of 0 or less as missing.
				int id = (int)jsonData["user_id"];
				return id;
			}
			catch( Exception e )
			{
				LogError( string.Format( "エラーが発生しました。[{0}]", e.Message ) );
				return 0;
			}
		}

		private void Log( string message )
		{
			// ログ出力
			if( IsLog )
			{
				DebugTool.Log( message );
			}
		}

		private void LogWarning( string message )
		{
			// ログ出力
			if( IsLog )
			{
				DebugTool.LogWarning( message );
			}
		}

		private void LogError( string message )
		{
			// ログ出力
			if( IsLog )
			{
				DebugTool.LogError( message );
			}
		}
	} // public class WebSocketHandler
} // namespace SfsConnection
