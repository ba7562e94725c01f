/*
 * Shows one album slot. When the card is unlocked, it finds the card's illustration row, loads
 * that prefab from Resources and parents it under this item. The tap is wired to open the card
 * viewer, and the lock image is hidden. If any step fails, the lock image is shown instead.
 */
using UnityEngine;
using System;

public class UIAlbumItem : MonoBehaviour {

	public UIButton imgLock;
	
	protected UICard uiCard;
	protected CardTableRow _Table = null;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void SetData(CardTableRow table, bool tf)
	{
		// do/while(false) lets each failed check break straight to the lock check below. _Table is
		// stored first, so EventTab still has the row even when the slot stays locked.
		do{
			_Table = table;
			if(tf == false) break;
			if(_Table == null) break;
			
			illustTableRow ilrow = TableManager._ILLUST.GetRow(_Table.m_illustTable);
			if(ilrow == null) break;
			
			UnityEngine.Object pref = Resources.Load(ilrow.m_Path);
			if(pref == null) break;
			GameObject go = Instantiate(pref) as GameObject;
			if(go == null) break;
			
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localRotation = Quaternion.identity;
			uiCard = go.GetComponent<UICard>();
			if(uiCard)
			{
				uiCard.SetData(_Table);
				uiCard.SetSize(new Vector2(94f, 130f));
				uiCard._BTN.IsDraggable = false;
				uiCard._BTN.whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP_UP;
				uiCard._BTN.SetValueChangedDelegate(EventTab);
			}
			
			imgLock.transform.localScale = Vector3.zero;
		} while(false);
		
		// uiCard is assigned only when the prefab carries a UICard, so an early break or a missing
		// component leaves the lock at full scale.
		if(null == uiCard) {
			imgLock.transform.localScale = Vector3.one;
		}
	}
	
	void EventTab(IUIObject obj)
	{
		if(_Table != null) {
			UICardViewer.Show(_Table.m_UniqueIndex, false);
		}
	}
}
