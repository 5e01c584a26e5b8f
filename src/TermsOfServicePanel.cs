/*
 * Terms-of-service panel: two link buttons open web panels, and the decision button runs the
 * caller's callback once, clears it, then closes.
 */
using UnityEngine;

public class TermsOfServicePanel : AbstractPanel {

	public delegate void DecisionDelegate();
	private DecisionDelegate	decisionDelegate = null;

	public void Initialize( DecisionDelegate decisionDelegate ){
		initialize();
		this.decisionDelegate = decisionDelegate;
	}

	public void LegalButtonClick(){
		playSE( "se_ok" );
		Root.AddWebPanel( GameSystem.URLType.Regal, null );
	}

	public void TermsOfServiceButtonClick(){
		playSE( "se_ok" );
		Root.AddWebPanel( GameSystem.URLType.TermsOfService, null );
	}

	public void DecisionButtonClick(){
		playSE( "se_ok" );
		
		// Clearing after the call means a repeated click closes without running the callback
		// again.
		if( decisionDelegate != null ){
			decisionDelegate();
			decisionDelegate = null;
		}
		
		Close();
	}
}
