/*
 * Slot for one day of a login-event reward. Awake clears both labels. Set looks up the present row
 * for the event row and, when both exist, spawns an 80x80 gift icon with the present's icon and
 * count, plus the day number and the present name.
 */
using UnityEngine;

public class UILoginEventSlot : MonoBehaviour
{
	// 컴포넌트 설정 
	public GameObject 		prefabGiftIcon;
	public UIDynamicText 	txtIndex;
	public UIDynamicText 	txtName;

	void Awake()
	{
		txtIndex.Text	= string.Empty;
		txtName.Text	= string.Empty;
	}

	public void Set( LoginEventTableRow tb )
	{
		if( tb == null ) return;

		PresentTableRow tpt = TableManager._PRESENT.GetRow( tb.m_PresentID );
		// When a lookup fails, the labels keep the empty text set in Awake.
		if( tpt == null ) return;

		GameObject go		= GameObject.Instantiate( prefabGiftIcon ) as GameObject;
		go.transform.parent = transform;
		go.transform.localPosition	= Vector3.zero;
		go.transform.localRotation	= Quaternion.identity;
		
		txtIndex.Text		= tb.m_Day_set.ToString();
		txtName.Text		= M2String.ToName( tpt );

		UIStateToggleBtn iconSpr	= go.GetComponent<UIStateToggleBtn>();
		// Resizes the icon to 80x80 before its state and count text are set.
		iconSpr.SetSize( 80,80 );
		iconSpr.SetToggleState( tpt.m_Icon );
		iconSpr.Text				= "x" + tb.m_PresentCount;
	}
}
