/*
 * Drives an AbstractGauge through the Sprite's fill amount; with no sprite, writes are ignored and
 * reads return 0.
 */
using UnityEngine;

public class SpriteGauge : AbstractGauge {

	protected override void setGaugeValue( float value ){
		if( Sprite != null ){
			Sprite.fillAmount = value;
		}
	}

	protected override float getGaugeValue(){
		return Sprite != null ? Sprite.fillAmount : 0.0f;
	}
}
