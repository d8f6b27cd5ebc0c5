// マスク (material の _MaskTex) で切り抜いた UITexture のフェード。
// マスクは material 側にあり、アルファはウィジェットの色に掛かるので、値の入れ先は TweenAlpha と同じ
public class TweenAlphaMask : TweenAlpha
{
}
