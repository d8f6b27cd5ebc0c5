/// <summary>
/// 前回からの経過時間を返す時計
/// </summary>
public interface IDeltaTime
{
    /// <summary>前回のUpdateDelta/Clearからの経過秒数を返し、そこを次の起点にする</summary>
    float UpdateDelta();

    /// <summary>起点を今にする</summary>
    void Clear();
}
