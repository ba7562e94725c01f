/*
 * Button for one battle stage group. SetData shows the group name and sets the lock from the
 * previous group's stages. It then fills the progress bar with the share of this group's stages
 * that are cleared. Taps pass the group row to _EventTab only while the lock image is hidden.
 * StartAnimation shrinks the button to zero and replays its animation after a delay.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIBattleAreaButton : MonoBehaviour
{
	public UIButton btnBG;
	public UIButton imgLock;
	public UIDynamicText txtAreaName;
	public UIProgressBar barProgress;
	public Action<BattleStageGroupTableRow> _EventTab;

	protected int m_nGroupID = 0;
	protected BattleStageGroupTableRow m_Table;

	void Awake()
	{
	}

	void Start()
	{
		btnBG.SetValueChangedDelegate(EventTab);
	}

	public void SetData(int stage_group_unique_index)
	{
		m_Table = TableManager._BATTLE_STAGE_GROUP.GetRow(stage_group_unique_index);
		if(m_Table == null) return;

		txtAreaName.Text = M2String.To(m_Table.m_StageGroupName);

		BattleStageGroupTableRow prev_data = TableManager._BATTLE_STAGE_GROUP.GetRow(m_Table.m_PrevUniqueIndex);
		// With no previous group, or when _IsBattleLevel is false, the lock stays hidden.
		// Otherwise the lock is shown when any parsable stage id in the previous group's
		// slash-separated list is not cleared.
		if(prev_data == null || M2Web_Battle._IsBattleLevel == false) {
			imgLock.Hide(true);
		}
		else {
			imgLock.Hide(true);
			string[] strlist = prev_data.m_BattleStageList.Split('/');
			foreach(string str in strlist) {
				int tempindex = 0;
				if(int.TryParse(str, out tempindex)) {
					if(WebBattleData.IsClear(tempindex) == false) {
						imgLock.Hide(false);
						break;
					}
				}
			}
		}

		int clear = 0;
		string[] stagelist = m_Table.m_BattleStageList.Split('/');
		foreach(string str in stagelist) {
			int stageid = 0;
			if(int.TryParse(str, out stageid)) {
				// When _IsBattleLevel is false every parsable stage counts as cleared. Unparsable
				// entries are still counted in stagelist.Length, so "11/12/13" with 11 and 13
				// cleared gives Value 0.667 and, by integer division, the text "66%".
				if(WebBattleData.IsClear(stageid) || M2Web_Battle._IsBattleLevel == false) {
					clear++;
				}
			}
		}

		barProgress.Value = (clear * 1f) / stagelist.Length;
		barProgress.Text = (((clear * 100) / stagelist.Length)) + "%";
	}

	void EventTab(IUIObject obj)
	{
		// While the lock image is visible, taps are ignored and _EventTab is not called.
		if(imgLock.IsHidden() == false) return;

		if(_EventTab != null){
			_EventTab(m_Table);
		}
	}

	public void StartAnimation(float delay)
	{
		// The button stays at zero scale until the coroutine plays the attached animation, if
		// there is one.
		transform.localScale = Vector3.zero;
		StartCoroutine(CorStartAnimaition(delay));
		
		
	}
	private IEnumerator CorStartAnimaition(float delay)
	{
		yield return new WaitForSeconds(delay);
		if(animation)
		{
			animation.Stop();
			animation.Play();
		}
	}
}
