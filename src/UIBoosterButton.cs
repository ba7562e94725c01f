/*
 * Booster shop button that shows a billing row's name and price and passes taps to a callback
 * supplied by the caller.
 */
using UnityEngine;
using System;

public class UIBoosterButton : UIListItemContainer
{
	public SpriteText txtName;
	public SpriteText txtPrice;
	public UIButton btnFrame;

	public Action<UIBoosterButton> _EventBoosterTouch;

	public BillingTableRow _Table;

	/// <summary>
	/// A null row changes nothing. Both text fields are optional. Omitting the callback replaces
	/// any earlier one with null, so taps then do nothing.
	/// </summary>
	public void SetData(BillingTableRow tb, Action<UIBoosterButton> eve = null)
	{
		if(tb == null) return;
		_Table = tb;
		_EventBoosterTouch = eve;
		if(txtName)
		txtName.Text = M2String.To(_Table.m_BillingName);
		if(txtPrice)
		txtPrice.Text = _Table.m_Price.ToString("N0");

		btnFrame.SetValueChangedDelegate(EventTouch);
	}

	void EventTouch(IUIObject obj)
	{
		if(_EventBoosterTouch != null){
			_EventBoosterTouch(this);
		}
	}
}
