/*
 * Runs a two-step colour check. Two labels each show a random colour name drawn in a different
 * colour from the one named. Taps must pick the named colours, first label first. A correct pick
 * recolours that label to its named colour. The outcome is left in the public failed and passed
 * flags.
 */
using UnityEngine;

public class ParentalGate : MonoBehaviour
{
	public bool failed;
	public bool passed;
	public Moon.Gui.TextLabel firstColor;
	public Moon.Gui.TextLabel secondColor;
	public string[] colorNames;
	public Color[] colors;
	private int colorName1 = -1;
	private int colorName2 = -1;
	private int color1 = -1;
	private int color2 = -1;

	// Use this for initialization
	void Start ()
	{
		Reset ();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void Reset ()
	{
		failed = false;
		passed = false;
		// Random.Range with ints excludes 6, so indices are 0..5 and both colorNames and colors
		// need at least six entries.
		colorName1 = Random.Range (0, 6);
		colorName2 = Random.Range (0, 6);
		while (colorName2 == colorName1) {
			colorName2 = Random.Range (0, 6);
		}
		firstColor.Text = colorNames [colorName1];
		secondColor.Text = colorNames [colorName2];
		// Each label's ink differs from the colour it names, and the two inks differ from each
		// other.
		color1 = Random.Range (0, 6);
		while (color1 == colorName1) {
			color1 = Random.Range (0, 6);
		}
		color2 = Random.Range (0, 6);
		while (color2 == colorName2 || color2 == color1) {
			color2 = Random.Range (0, 6);
		}
		firstColor.TextColor = colors [color1];
		secondColor.TextColor = colors [color2];
	}

	public void SetColor (int color)
	{
		// Both indices set means the first answer is pending; color1 == -1 means the second is
		// pending. Once passed, both are -1 and further calls do nothing.
		if (color1 != -1 && color2 != -1) {
			if (color == colorName1) {
				color1 = -1;
				firstColor.TextColor = colors [color];
			} else {
				failed = true;
			}
		} else if (color2 != -1) {
			if (color == colorName2) {
				color2 = -1;
				secondColor.TextColor = colors [color];
				passed = true;
			} else {
				failed = true;
			}
		}
	}
}
