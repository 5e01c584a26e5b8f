/*
 * Drives an AbstractGauge through the UISlider on the same object, looking it up on first use and
 * caching it.
 */
using UnityEngine;

public class SliderGauge : AbstractGauge {

	private UISlider _slider = null;

	private UISlider slider{
		get{
			if( _slider == null ){
				_slider = GetComponent<UISlider>();
			}

			return _slider;
		}
	}

	protected override void setGaugeValue( float value ){
		slider.value = value;
	}

	protected override float getGaugeValue(){
		return slider.value;
	}
}
