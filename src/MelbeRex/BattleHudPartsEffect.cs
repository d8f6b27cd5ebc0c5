/*
 * Runs one HUD effect. Emit places, scales and tints it and leaves it hidden. Update waits out the
 * start delay, then calls Play, which shows the sprite, restarts the frame animation and plays the
 * sound if one is set. After that, Update destroys the object when a non-looping animation stops,
 * or when the loop time runs out for a looping one.
 */
using UnityEngine;

namespace MelbeRex
{
//
// HUD上のエフェクト一つ(BattleHudEffectEmitterEffectが作って撃つ)
// 開始時間を待ってからコマ送りアニメを流し、終わったら(ループなら終了時間で)自分を消す
//
public class BattleHudPartsEffect : MonoBehaviour
{
	public UISprite Sprite;						// 絵
	public UISpriteAnimation SpriteAnimation;	// コマ送り(namePrefixにエフェクトラベル)

	private string _AudioLabel;
	private float _StartTimer;
	private bool _Loop;
	private float _LoopEndTimer;
	private bool _Emitted;					// 撃たれたか(撃たれるまでは何もしない)
	private bool _Playing;

	private void Update()
	{
		if( !_Emitted )
		{
			return;
		}
		if( !_Playing )
		{
			_StartTimer -= Time.deltaTime;
			if( _StartTimer <= 0 )
			{
				Play();
			}
			return;
		}

		if( _Loop )
		{
			// The loop timer only counts down after Play, so loop_end_time is measured from when
			// the effect appears, not from Emit.
			_LoopEndTimer -= Time.deltaTime;
			if( _LoopEndTimer <= 0 )
			{
				Object.Destroy( gameObject );
			}
		}
		else if( !SpriteAnimation.isPlaying )
		{
			Object.Destroy( gameObject );
		}
	}

	//
	// 撃つ
	//
	public void Emit( string effect_label, string audio_label, Vector3 position, float scale, float noise_radius, float start_time, bool loop, float loop_end_time, Color color )
	{
		float angle = Random.Range( 0f, Mathf.PI * 2 );
		float radius = Random.Range( 0f, noise_radius );
		// Moves the position to a random point within noise_radius in the XY plane; a noise_radius
		// of 0 keeps the exact position.
		transform.localPosition = position + new Vector3( Mathf.Cos( angle ) * radius, Mathf.Sin( angle ) * radius, 0 );
		transform.localScale = new Vector3( scale, scale, 1 );

		Sprite.color = color;
		SpriteAnimation.namePrefix = effect_label;
		SpriteAnimation.loop = loop;
		// Both the animation and the sprite stay off until Play, so nothing is seen during the
		// start delay.
		SpriteAnimation.enabled = false;
		Sprite.gameObject.SetActive( false );

		_AudioLabel = audio_label;
		_StartTimer = start_time;
		_Loop = loop;
		_LoopEndTimer = loop_end_time;
		_Emitted = true;
		_Playing = false;
	}

	private void Play()
	{
		_Playing = true;
		Sprite.gameObject.SetActive( true );
		SpriteAnimation.enabled = true;
		SpriteAnimation.Reset();
		if( !string.IsNullOrEmpty( _AudioLabel ) )
		{
			AudioToolkitRequest.PlaySE( _AudioLabel );
		}
	}
}
}
