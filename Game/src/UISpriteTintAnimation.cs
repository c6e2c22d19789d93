using UnityEngine;

/// <summary>
/// Blinks the widget's colour from colorA to colorB and back, one way every duration seconds.
/// </summary>
public class UISpriteTintAnimation : MonoBehaviour
{
	float duration, time;
	Color colorA, colorB;

	public void InitWithColors(float duration, Color colorA, Color colorB)
	{
		this.duration = duration;
		this.colorA = colorA;
		this.colorB = colorB;
		time = 0f;
		GetComponent<UIWidget>().color = colorA;
	}

	void Update()
	{
		time += Time.deltaTime;
		float f = time / duration % 2f;
		GetComponent<UIWidget>().color = Color.Lerp(colorA, colorB, f < 1f ? f : 2f - f);
	}
}
