/*
 * Refreshes a skip-count gauge, a recovery-timer gauge and a "count/full" label once per second,
 * rescheduling itself with Invoke after the first call from Start.
 */
using UnityEngine;

public class SkipCountDrawer : MonoBehaviour {

	public AbstractGauge	SkipCountGauge;
	public AbstractGauge	SkipSecGauge;
	public UILabel			SkipCountLabel;

	void Start () {
		updateGauge();
	}

	private void updateGauge(){
		int skip = WorldData.GetLeftSkipCount;

		if( SkipCountGauge != null ){
			SkipCountGauge.SetValue( skip, AccountData.SkipCountFull, false );
		}

		if( SkipSecGauge != null ){
			// The gauge fills with elapsed time: with an interval of 600 and 150 seconds left, it
			// shows 450 of 600.
			SkipSecGauge.SetValue( AccountData.RicoverIntervalSec - WorldData.GetLeftSkipSec, AccountData.RicoverIntervalSec, false );
		}
	
		if( SkipCountLabel != null ){
			string str = AbstractRoot.DefaultTextColorHex;
			
			// A count above the full value, for example 7 of 5, is wrapped in the warning color.
			// Each "[-]" closes the color tag opened before it.
			if( skip > AccountData.SkipCountFull ){
				str += AbstractRoot.WarningTextColorHex + skip.ToString() + "[-]";
			}else{
				str += skip.ToString();
			}
			
			str += "/";
			str += AccountData.SkipCountFull.ToString();
			str += "[-]";
			SkipCountLabel.text = str;
			SkipCountLabel.color = Color.white;
		}
		
		Invoke( "updateGauge", 1.0f );
	}
}
