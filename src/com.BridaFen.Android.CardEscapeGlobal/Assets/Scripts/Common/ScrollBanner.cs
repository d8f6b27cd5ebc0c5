using UnityEngine;

/// <summary>
/// Slides a banner strip one page width per step, wrapping at both ends.
/// </summary>
public class ScrollBanner : MonoBehaviour {
	/// <summary>
	/// バナーの数
	/// </summary>
	private int	bannerNum;
	/// <summary>
	/// 現在位置
	/// </summary>
	private	int	nowPos;
	/// <summary>
	/// 移動幅
	/// </summary>
	private	Vector3 moveRange;
	/// <summary>
	/// 基準位置
	/// </summary>
	private	Vector3 defaultPos;
	/// <summary>
	/// 古い座標
	/// </summary>
	private	Vector3 oldPos;
	/// <summary>
	/// 新しい座標
	/// </summary>
	private	Vector3 newPos;
	/// <summary>
	/// 移動中フラグ
	/// </summary>
	private	bool	isMove;
	/// <summary>
	/// 移動にかかる時間
	/// </summary>
	public	float	moveTime	= 0.2f;
	/// <summary>
	/// カウンタ
	/// </summary>
	private	float	totalTime;

	// Use this for initialization
	void Start () {
		bannerNum	= 1;
		nowPos		= 0;
		
		// Falls back to 300 when the parent has no UIPanel; otherwise the clip width is used.
		moveRange.x	= 300;
		moveRange.y	= 0;
		moveRange.z	= 0;
		
		GameObject go = this.transform.parent.gameObject;
		UIPanel up = go.GetComponent<UIPanel>();
		if (up != null)
		{
			moveRange.x = up.clipRange.z;
		}
		
		defaultPos	= this.transform.localPosition;
		oldPos		= this.transform.localPosition;
		newPos		= this.transform.localPosition;
		totalTime	= 0;
	}
	
	// Update is called once per frame
	void Update () {
		if ( isMove == true )
			MovePos();
	}
	
	public void SetNewPos( int pos )
	{
		// Requests made while moving are dropped, not queued.
		if ( isMove == true )
			return;
		
			// Wraps around: with bannerNum 3, 3 becomes 0 and -1 becomes 2. Until SetBannerNum,
			// bannerNum is 1, so every pos maps to 0.
			if ( pos >= bannerNum )
			pos	= 0;
		else if ( pos < 0 )
			pos	= bannerNum - 1;
		
		if ( nowPos != pos )
		{
			nowPos			= pos;
			oldPos			= this.transform.localPosition;
			// Page n sits at defaultPos minus n widths; with width 300, page 2 is 600 left of
			// defaultPos.
			newPos			= defaultPos - (moveRange * nowPos);
			isMove			= true;
		}
	}
	
	/// <summary>
	/// 次の位置へ移動（ループあり）
	/// </summary>
	public	void	SetNextPos()
	{
		SetNewPos( nowPos + 1 );
	}
	
	/// <summary>
	/// 前の位置へ移動（ループあり）
	/// </summary>
	public	void	SetBeforePos()
	{
		SetNewPos( nowPos - 1 );
	}
	
	/// <summary>
	/// 移動終了
	/// </summary>
	void	EndMove()
	{
		this.transform.localPosition	= newPos;
		isMove				= false;
		
		totalTime			= 0;
	}

	/// <summary>
	/// 移動中
	/// </summary>
	void	MovePos()
	{
		if ( isMove == false )
			return;
		
		totalTime			+= Time.deltaTime;
		// Once moveTime is exceeded, it snaps to the exact target.
		if ( totalTime > moveTime ) {
			
			EndMove();
			return;
		}
		
		Vector3 temp		= Vector3.Lerp( oldPos, newPos, totalTime / moveTime );
		// z is kept at the default.
		temp.z				=  defaultPos.z;
		this.transform.localPosition	= temp;
	}
	
	public int GetPos()
	{
		return nowPos;
	}

	public void	SetBannerNum( int num )
	{
		// nowPos is not clamped to the new count.
		bannerNum			= num;
	}
}
