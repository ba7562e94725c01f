/*
 * Button for one scenario stage group. SetData compares each stage's m_OpenRule with that of the
 * player's last cleared stage to work out the lock and the progress. It grays out and locks the
 * button when no stage in the group is reachable. Taps reach _EventTab only while the lock image
 * is hidden. StartAnimation refreshes the name and replays the animation after a delay.
 */
using UnityEngine;
using System;
using System.Collections;

public class UIScenarioAreaButton : MonoBehaviour
{
	public UIButton btnBG;
	public UIButton imgLock;
	public UIProgressBar barProgress;
	public Action<ScenarioGroupTableRow> _EventTab;
	public UIDynamicText txtAreaName;

	protected int m_nGroupID = 0;
	protected ScenarioGroupTableRow m_Table;

	void Awake()
	{
	}

	void Start()
	{
		btnBG.SetValueChangedDelegate(EventTab);
	}

	public void SetData(int stage_group_unique_index)
	{
		m_Table = TableManager._SCENARIO_GROUP.GetRow(stage_group_unique_index);
		if(m_Table == null) return;

		txtAreaName.Text = M2String.To(m_Table.m_StageGroupName);

		ScenarioGroupTableRow prev_data = TableManager._SCENARIO_GROUP.GetRow(m_Table.m_PrevUniqueIndex);
		// A group starts locked unless it has no previous group, which makes it open by default.
		bool lockflag = true;
		if(prev_data == null) {
			lockflag = false;
		}
		
		// Without a cleared-stage row, the progress bar is left untouched and the lock depends
		// only on whether a previous group exists.
		ScenarioStageTableRow clear_data = TableManager._SCENARIO_STAGE.GetRow(M2Web_Scenario._ClearStageIndex);
		if(clear_data != null) {
			
			string[] stagelist = m_Table.m_StageList.Split('/');
			int clearcount = 0;
			foreach(string str in stagelist) {
				int stageid = 0;
				if(int.TryParse(str, out stageid)) {
					
					ScenarioStageTableRow stage_data = TableManager._SCENARIO_STAGE.GetRow(stageid);

					// A stage whose open rule is at or below the cleared one counts as cleared and
					// unlocks the group. A stage exactly one above is the next playable stage and
					// also unlocks, but is not counted. With a cleared rule of 5 and stage rules
					// 4,5,6,7, the group is unlocked and shows 2 of 4, or "50%".
					if(stage_data.m_OpenRule <= clear_data.m_OpenRule) {
						clearcount ++;
						lockflag = false;
					}
					else if(stage_data.m_OpenRule == clear_data.m_OpenRule + 1) {
						lockflag = false;
					}
				}
			}
			
			float progressrate = clearcount / (stagelist.Length * 1.0f);
			barProgress.Value = progressrate;
			barProgress.Text = ((int)(progressrate * 100)) + "%";
		}



		// The lock image is shown and the background is gray only while lockflag is true.
		imgLock.Hide( ! lockflag);
		btnBG.SetColor(lockflag ? Color.gray : Color.white);
	}

	void EventTab(IUIObject obj)
	{
		if(imgLock.IsHidden() == false) return;

		if(_EventTab != null){
			_EventTab(m_Table);
		}
	}

	public void StartAnimation(float delay)
	{
		transform.localScale = Vector3.zero;
		// StartAnimation reads m_Table, so SetData must have found a group before this is called.
		txtAreaName.Text = M2String.To(m_Table.m_StageGroupName);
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
