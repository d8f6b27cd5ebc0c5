// Stand-in for NGUI's UISlider: sliderValue (0 to 1), reported to onValueChange when it changes.
public class UISlider : UIProgressBar
{
	public delegate void OnValueChange(float val);

	public OnValueChange onValueChange;

	public float sliderValue
	{
		get { return value; }
		set { this.value = value; }
	}

	protected override void OnChange()
	{
		if (onValueChange != null)
		{
			onValueChange(sliderValue);
		}
	}

	public override string ToString()
	{
		return "UISlider " + sliderValue.ToString("0.00");
	}
}
