// カードの画像を置く位置と描画順 (depth) を示すだけの、何も描かないウィジェット
public class UIDummy : UIWidget
{
}
