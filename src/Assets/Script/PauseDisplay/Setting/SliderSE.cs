/*
 * Shows the SE volume, which is stored as 0 to 1, on a 0 to 10 slider with a percent label. On any
 * frame where the slider value has changed, it saves the new volume and applies it to sound
 * effects.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderSE : MonoBehaviour {

	[SerializeField]
	private Slider slider;

	[SerializeField]
	private Text percent;

	float sliderValue;

	private void Start(){
		slider.minValue = 0.0f;
		slider.maxValue = 10f;
		slider.value = UserSettings.data.seVolume * 10;
		sliderValue = slider.value;

		percent.text = (slider.value * 10).ToString();
	}

	private void Update(){
		if (slider.value != sliderValue) {
			sliderValue = slider.value;
			percent.text = (slider.value * 10).ToString();
			// Dividing by 10 turns the slider back into the stored 0 to 1 range; for example, a
			// slider at 7 stores 0.7.
			UserSettings.data.seVolume = slider.value / 10;
			UserSettings.SaveFile();
			PlaySoundManager.SetSeVolum();
		} 
	}

}
