/// <summary>
/// AnimCameraEffectに登録して、アニメーション名で再生するカメラ演出
/// </summary>
public interface ICameraEffect
{
    void PlayCameraEffect(string animname);
}
