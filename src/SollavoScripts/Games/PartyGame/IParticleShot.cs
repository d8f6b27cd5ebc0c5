/// <summary>
/// AnimParticleUtilに登録して、種類名で撃つパーティクル
/// </summary>
public interface IParticleShot
{
    /// <summary>
    /// Fires one shot at the point px, py; ParticleStop takes no position.
    /// </summary>
    void ParticleShot(float px, float py);
    void ParticleStop();
}
