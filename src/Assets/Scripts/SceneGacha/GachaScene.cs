/*
 * Receives the button messages OnButton, OnButtonCharacter, OnButtonScreen and OnButtonCardDetail,
 * logs each one, and forwards it with the sending object to the matching public delegate. Awake,
 * Start and Update are empty.
 */
using UnityEngine;

namespace SceneGacha
{
	public class GachaScene : MonoBehaviour
	{
		/// <summary>
		/// Assigned by other code; while a delegate is null, its message only logs.
		/// </summary>
		public System.Action<GameObject>	onButton;
		public System.Action<GameObject>	onButtonCharacter;
		public System.Action<GameObject>	onButtonScreen;
		public System.Action<GameObject>	onButtonCardDetail;

		void Awake()
		{
		}

		// Use this for initialization
		void Start()
		{
		}
		
		// Update is called once per frame
		void Update()
		{
		}

		void OnButton( GameObject obj )
		{
			DebugTool.Log( "OnButton" );
			if( onButton != null ) onButton( obj );
		}

		void OnButtonCharacter( GameObject obj )
		{
			DebugTool.Log( "onButtonCharacter" );
			if( onButtonCharacter != null ) onButtonCharacter( obj );
		}

		void OnButtonScreen( GameObject obj )
		{
			DebugTool.Log( "onButtonScreen" );
			if( onButtonScreen != null ) onButtonScreen( obj );
		}

		void OnButtonCardDetail( GameObject obj )
		{
			DebugTool.Log( "onButtonCardDetail" );
			if( onButtonCardDetail != null ) onButtonCardDetail( obj );
		}
	}
}
