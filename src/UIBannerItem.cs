/*
 * List item that holds a background button and a sprite for one banner, with no behaviour of its
 * own.
 */
using UnityEngine;

public class UIBannerItem : UIListItemContainer {

	public UIButton btnBG;
	public SimpleSprite sp;
}
