/*
 * Ties a UIToggle tab to its pages and its owning panel. Initialize subscribes to the panel's
 * button-enable property and to the toggle's change event, and OnDestroy unsubscribes both. Toggle
 * changes show or hide every page together. Enable changes switch the tab's collider so the tab
 * cannot be clicked while disabled.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIToggle))]
public class TabViewModel : MonoBehaviour
{
    //親ウィンドウのh
    private IModel panel = null;

    private ActionPropaty<bool> enableButton = null;
    
    private UIToggle tab = null;
    
    [SerializeField]
    private GameObject[] page = null;
    
    // Use this for initialization
    public void Initialize( IModel panel )
    {
        tab = gameObject.GetComponent<UIToggle>();
        
        this.panel = panel;
		
		enableButton = this.panel.EnableButton();
		if( enableButton != null )
		{
			enableButton.Add( ( bool f ) =>{ enableButtonEvent(f); } );
		}

        if(tab != null)
        {
            EventDelegate.Add(tab.onChange, pageActiv);
        }
    }
	
	void OnDestroy()
	{
		if( enableButton != null )
		{
			enableButton.Remove( enableButtonEvent );
		}

		if( tab != null )
		{
			EventDelegate.Remove( tab.onChange, pageActiv );
		}
	}

	private void enableButtonEvent( bool f )
	{
		if( tab == null ){
			return;
		}

		// A 3D BoxCollider takes priority; the 2D collider is looked up only when no 3D one
		// exists.
		BoxCollider boxCol = tab.gameObject.GetComponent<BoxCollider>();

		if( boxCol )
		{
			boxCol.enabled = f;
		}
		else
		{
			BoxCollider2D boxCol2d = tab.gameObject.GetComponent<BoxCollider2D>();

			if( boxCol2d )
			{
				boxCol2d.enabled = f;
			}
		}
	}

    //Tabの中身
    void pageActiv()
    {
        // The tab sound plays only when the tab turns on, not when it turns off.
        if( tab.value )
        {
			GameSystem.Instance.AudioManager.PlaySE( "se_tab" );
        }

        foreach(GameObject p in page){
            p.SetActive(tab.value);
        }
    }

	/// <summary>
	/// 現在の状態をセットします
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	public void SetTabFlag(bool flag)
	{
		if(tab != null)
		{
			tab.value = flag;
		}
	}
}
