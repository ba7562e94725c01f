/*
 * Reward box picker shown after a stage clear. Show pauses the game and stores the reward data,
 * and the player taps one box. SelectBox then places a gift icon in every slot. The picked slot
 * shows the actual reward plus two opening effects, and the other slots show the two alternative
 * rewards. Only one box can be picked per Show; the close button then appears, and Hide unpauses.
 */
using UnityEngine;

public class UIWindowResult_battle_Box : MonoBehaviour
{
	public UIDynamicText txtTitle;
	public UIDynamicText btnOK_text;
	public UIButton btnOK;
	public UIButton[] btnBox;
	public UIButton[] btnSlot;
	public GameObject prefabEfBoxOpen1;
	public GameObject prefabEfBoxOpen2;
	public GameObject prefabGiftIcon;

	public Animation aniBG;
	public Animation aniAlphaBG;

	bool m_bGetBox = false;
	M2Web_Battle.CRewardData m_Data = null;

	void Awake()
	{
	}

	// Use this for initialization
	void Start()
	{
		btnOK.SetValueChangedDelegate(EventOK);
		btnOK.Hide(true);
		btnOK_text.Hide(true);
		btnOK_text.Text = M2String.To("TXT_UI_CLOSE");

		for(int i=0; i<btnBox.Length; ++i)
		{
			// The box index is stored as the button's Data, and EventSelect reads it back.
			btnBox[i].Data = i;
			btnBox[i].SetValueChangedDelegate(EventSelect);
		}

		for(int i=0; i<btnSlot.Length; ++i)
		{
			btnSlot[i].Hide(true);
			// The first text child of each slot is its reward-name label, which stays hidden until
			// a reward is revealed.
			UIDynamicText[] txt = btnSlot[i].transform.GetComponentsInChildren<UIDynamicText>(true);
			if(txt.Length > 0)
				txt[0].Hide(true);
		}

		txtTitle.Text = M2String.To("TXT_UI_BATTLE_STAGE_CLEAR_BOX_TITLE");
	}

	void EventOK(IUIObject obj)
	{
		Hide();
	}

	void EventSelect(IUIObject obj)
	{
		SelectBox((int)obj.Data);
	}

	void SelectBox(int boxIndex)
	{
		// Blocks a second pick; Show resets the flag.
		if(m_bGetBox)
			return;
		m_bGetBox = true;

		// 확인 버튼 활성화
		btnOK.Hide(false);
		btnOK_text.Hide(false);

		for(int i=0; i<btnBox.Length; ++i)
		{
			// All boxes are disabled once one is chosen.
			btnBox[i].SetControlState(UIButton.CONTROL_STATE.DISABLED);
		}

		int gift_index = 0;

		// Slots are matched to boxes by index, so boxIndex also names the winning slot.
		for(int i=0; i<btnSlot.Length; ++i)
		{
			// An icon is created for every slot, but a slot stays hidden unless reward data and a
			// matching table row exist.
			GameObject obj = (GameObject)Instantiate(prefabGiftIcon);
			obj.transform.parent = btnSlot[i].transform;
			obj.transform.localRotation = Quaternion.identity;
			obj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);

			UIStateToggleBtn icon = obj.GetComponent<UIStateToggleBtn>();
			icon.SetSize(80, 80);

			if(i == boxIndex)
			{
				GameObject particle = (GameObject)Instantiate(prefabEfBoxOpen1);
				particle.transform.parent = btnSlot[i].transform;
				particle.transform.localRotation = Quaternion.identity;
				particle.transform.localPosition = Vector3.zero;
				particle = (GameObject)Instantiate(prefabEfBoxOpen2);
				particle.transform.parent = btnSlot[i].transform;
				particle.transform.localRotation = Quaternion.identity;
				particle.transform.localPosition = Vector3.zero;
			}

			if(m_Data != null)
			{
				PresentTableRow pr_row = null;
				int pr_cnt = 0;
				if(i == boxIndex)
				{
					pr_row = TableManager._PRESENT.GetRow(m_Data._RewardPresentTable);
					pr_cnt = m_Data._RewardPresentCount;
				}
				else
				{
					// The first slot that was not picked gets Other1 and any later ones get
					// Other2. For example, with three slots and boxIndex 1, slot 0 shows Other1
					// and slot 2 shows Other2.
					if(gift_index == 0)
					{
						gift_index++;
						pr_row = TableManager._PRESENT.GetRow(m_Data._Other1PresentTable);
						pr_cnt = m_Data._Other1PresentCount;
					}
					else
					{
						pr_row = TableManager._PRESENT.GetRow(m_Data._Other2PresentTable);
						pr_cnt = m_Data._Other2PresentCount;
					}
				}
				if(pr_row != null)
				{
					icon.SetToggleState(pr_row.m_Icon);
					// The count is shown as, for example, "x3".
					icon.Text = "x"+pr_cnt;
					btnSlot[i].Hide(false);
					UIDynamicText[] txt = btnSlot[i].transform.GetComponentsInChildren<UIDynamicText>(true);
					if(txt.Length > 0)
					{
						txt[0].Hide(false);
						txt[0].Text = M2String.ToName(pr_row);
					}
				}
			}
		}
	}

	// 화면 활성화
	public void Show(M2Web_Battle.CRewardData data)
	{
		transform.position = new Vector3(0.0f, 0.0f, 750.0f);
		gameObject.SetActive(true);
		TimeManager.GamePause(name, true);

		aniBG.Play();
		aniAlphaBG.Play();
		aniAlphaBG.renderer.enabled = false;

		m_bGetBox = false;
		m_Data = data;
	}

	// 화면 비활성화
	public void Hide()
	{
		TimeManager.GamePause(name, false);
		gameObject.SetActive(false);
	}
}
