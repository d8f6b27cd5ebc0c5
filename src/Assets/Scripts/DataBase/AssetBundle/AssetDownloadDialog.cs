/*
 * Looks up its progress bar and label once in Awake and shows 0% right away. OnChacheProgress
 * clamps the value and shows the floored percentage, so 0.996 shows "99%" and only 1 shows "100%".
 */
using UnityEngine;

// アセットバンドルのダウンロード進捗を出すダイアログ (Prefab/Menu/AssetDownloadDialog)
public class AssetDownloadDialog : MonoBehaviour
{
    private UISlider progressBar;
    private UILabel progressLabel;

    void Awake()
    {
        progressBar = Util.FindAndGetComponent<UISlider>(gameObject, "ProgressBar");
        progressLabel = Util.FindAndGetComponent<UILabel>(gameObject, "LabelProgress");
        OnChacheProgress(0f);
    }

    // キャッシングの進捗 (0～1)
    public void OnChacheProgress(float progress)
    {
        progress = Mathf.Clamp01(progress);
        progressBar.sliderValue = progress;
        progressLabel.text = string.Format("{0}%", Mathf.FloorToInt(progress * 100f));
    }
}
