/*
 * Package entry whose background button calls _EventTabBuy when it is set. SetData only rescans
 * children.
 */
using UnityEngine;
using System;

public class UIPackageItem : UIListItemContainer
{
	#region CachedComponent
	
	#endregion

	// 컴포넌트 설정 
	public UIButton			btnBG;

	public Action			_EventTabBuy	= null;

	public override void Start()
	{
		btnBG.SetValueChangedDelegate( EventTabBuy );
		
		base.Start();
	}

	void EventTabBuy( IUIObject obj )
	{
		if( _EventTabBuy != null )	_EventTabBuy();
	}

	public void SetData()
	{
		this.ScanChildren();
	}

}
