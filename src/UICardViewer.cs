/*
 * Shows a detail window for one card. A static Show fills the embedded card slot from a table
 * index or from web card data. View then reads the slot's table row to fill the name, type,
 * enchant level, an exp bar and the stat rows, which are split out of the row's comment text.
 * Tapping the card, through the slot's tab event, opens a full-screen illustration whose image is
 * downloaded from the patch root URL. Next and previous buttons follow the illustration row's
 * links, and an on/off tab fades those buttons in and out.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UICardViewer : MonoBehaviour
{
	public UICardSlot	uiCard;
	public UIDynamicText txtType;
	public UIDynamicText msgMaxEnchant;
	public UIDynamicText txtMaxLevel;

	public UIButton btnHide;
	public UIButton btnVoice;
	public UIButton imgHero;
	public UIButton imgUnit;

	public UIProgressBar	barExp;

	public UIDynamicText txtTitle;
	public UIDynamicText txtName;
	public UIDynamicText[] txtItem;
	public UIStateToggleBtn imgElemental;

	public GameObject wndHighView;
	public Renderer rdHighView;
	public UIButton tabButtonOnOff;
	public UIButton btnHighNext;
	public UIButton btnHighPrev;
	public UIButton btnHighClose;

	public UIScrollList scrContent;

	CardTableRow m_Table = null;

	public UIDynamicText txtItem1;
	public UIDynamicText txtItem2;
	public UIDynamicText txtItem3;

	// Singleton instance
	private static UICardViewer s_this = null;
	/// <summary>
	/// Finds an existing viewer in the scene, else loads the prefab; the new object's Awake assigns
	/// s_this, which is what the getter then returns.
	/// </summary>
	public static UICardViewer instance
	{
		get
		{
			if (null == s_this)
				s_this = FindObjectOfType(typeof(UICardViewer)) as UICardViewer;
			
			if ( null == s_this )
				Instantiate(Resources.Load("Prefabs/UI/Window/UICardViewer"));
			return s_this;
		}
	}

    // Show
	public static void Show(int idx, bool isnew=false)
	{
		if (instance)
		{
			instance.InitSlot(idx);
			instance.View();
		}
	}

	public static void Show(WebCardData c, bool isnew = false)
	{
		if (c == null)
		{
			return;
		}

		if (instance)
		{
			instance.InitSlot(c);
			instance.View();
		}
	}

    // Hide
    public static void Hide()
    {
        if (instance)
            instance.HideView();
    }

	/// <summary>
	/// Registers this object as the singleton, starts with the illustration window closed and keeps
	/// the viewer alive across scene loads.
	/// </summary>
	void Awake()
	{
		s_this = this;
		wndHighView.SetActive(false);
		wndHighView.transform.localPosition = Vector3.zero;
		DontDestroyOnLoad(this);
	}

	void Start()
	{
		btnHide.SetValueChangedDelegate(EventHide);
		btnVoice.SetValueChangedDelegate(EventVoice);

		uiCard._EventTab = EventCardTab;

		tabButtonOnOff.SetValueChangedDelegate(EventTabButtonOnOff);
		btnHighNext.SetValueChangedDelegate(EventHighNext);
		btnHighPrev.SetValueChangedDelegate(EventHighPrev);
		btnHighClose.SetValueChangedDelegate(EventHighClose);
	}

//======================================================================
// Init Data
//======================================================================
	void InitSlot(int idx)
	{
		// Both InitSlot overloads lay the slot out at the same 205 by 287 size and remove its
		// mask; they differ only in whether the card comes from a table index or from web data.
		uiCard.Init(0, new Vector2(205f, 287f), false);
		uiCard.Show(idx, false);
		uiCard.HideMask();
	}

	void InitSlot(WebCardData c)
	{
		uiCard.Init(0, new Vector2(205f, 287f), false);
		uiCard.Show(c);
		uiCard.HideMask();
	}

	void View()
	{
		// A slot without a table row means the card could not be resolved, so the window closes
		// instead of showing empty fields.
		if ( uiCard._Table == null )
		{
			Hide();
			return;
		}

		gameObject.SetActive(true);
		wndHighView.SetActive(false);
		btnHighNext.Hide(true);
		btnHighPrev.Hide(true);
		btnHighClose.Hide(true);

		// m_Table is the row that UpdatePage, EventVoice and EventHighView read afterwards.
		m_Table = uiCard._Table;

		imgHero.Hide(m_Table.m_PossibleHero == 0);
		imgUnit.Hide(m_Table.m_PossibleDeck == 0);

		msgMaxEnchant.Text	= M2String.To( "TXT_UI_ENCHANT_MAX" );

		txtTitle.Text = M2String.To( "TXT_UI_CARDVIEW_TITLE" );
		txtName.Text = M2String.To( m_Table.m_Name );
		txtType.Text = M2String.ToType(m_Table);

		// Shows current over maximum enchant, for example "3 / 10".
		txtMaxLevel.Text = SB.Str( m_Table.m_Enchant, " / ", m_Table.m_MaxEnchant.ToString() );

		transform.position = Vector3.zero;

		// Exp Bar
		barExp.Hide(false);
		// Without web card data there is no exp, so the bar is empty; at max enchant it is full;
		// otherwise it shows exp over the exp needed, e.g. 150 / 600 = 0.25. Multiplying by 1f
		// keeps the division in floating point.
		if ( uiCard._CD == null )
			barExp.Value = 0f;
		else if (m_Table.m_Enchant == m_Table.m_MaxEnchant)
			barExp.Value = 1f;
		else
		{
			barExp.Value = (uiCard._CD._Exp) / (m_Table.m_EnchantExp*1f);
		}

		illustTableRow illust = TableManager._ILLUST.GetRow(m_Table.m_illustTable);
		// Scaling to zero hides the voice button when the card has no illustration row or its
		// voice key is "0"; this is the same key that EventVoice plays.
		btnVoice.transform.localScale = ( illust == null || illust.m_Voice == "0")? Vector3.zero : Vector3.one;


		UpdatePage();
	}

	void UpdatePage()
	{
		if ( m_Table == null )
			return;
		imgElemental.SetToggleState( m_Table.m_ElementalType.ToString() );

		// Stops before filling any text when DataManager returns no summary row, since the
		// lifetime comes from that row.
		DataTableRow edm = DataManager.Sum(m_Table);
		if ( edm == null )
			return;

		string comment = M2String.To(m_Table.m_Comment);
		// The localized comment packs several fields separated by '&': part 0 fills item 4, part 2
		// item 5, part 3 the way-to-get text and part 4 the comment, while part 1 is not shown.
		// Missing parts come back empty from SAFE_STRING, so "a&b&c" leaves parts 3 and 4 blank.
		string[] comment_list = comment.Split('&');

		// Skill Help
		if ( m_Table.m_SkillText == "0" )
			txtItem1.Text	= M2String.To("TXT_UI_NOTHING");
		else
			txtItem1.Text	= M2String.To( m_Table.m_SkillText );

		// Way to get
		txtItem2.Text = SAFE_STRING(comment_list, 3).Replace("\n", string.Empty);

		// Comment
		string itemTxt3 = SAFE_STRING(comment_list, 4);
		// Only a single leading newline is dropped here and inner line breaks are kept, whereas
		// the other parts have every newline removed.
		if(0 == itemTxt3.IndexOf('\n'))
			txtItem3.Text = itemTxt3.Remove(0, 1);
		else
			txtItem3.Text = itemTxt3;

		txtItem[0].Text	= m_Table.m_Enchant.ToString();
		// Remaining count is max limit minus current limit, e.g. 5 - 2 gives 3, followed by the
		// localized unit.
		txtItem[1].Text	= (m_Table.m_MaxLimit - m_Table.m_Limit) + M2String.To( "TXT_TIME" );
		// "f0" rounds the cool time to a whole number and "f1" gives the lifetime one decimal (2.5
		// sec); a zero lifetime or zero summon area shows a dash.
		txtItem[2].Text	= m_Table.m_CoolTime.ToString("f0") + M2String.To( "TXT_SEC" );
		txtItem[3].Text	= edm.m_LifeTime == 0f ? "-" : edm.m_LifeTime.ToString("f1") + M2String.To( "TXT_SEC" );
		txtItem[4].Text	= SAFE_STRING(comment_list, 0).Replace("\n", string.Empty);
		txtItem[5].Text	= SAFE_STRING(comment_list, 2).Replace("\n", string.Empty);
		txtItem[6].Text = m_Table.m_SummonArea == 0f ? "-" : m_Table.m_SummonArea.ToString() + "m";

		// Resets the scroll list to its top so each newly shown card starts at its first line.
		scrContent.ScrollPosition = 0f;
		scrContent.UpdateCamera();
	}

	UIListItem GetItem(int n)
	{
		// Both item lookups return null when n is past the end of the list's scene items.
		if (scrContent.sceneItems.Length <= n)
			return null;
		return scrContent.sceneItems[n].GetComponent<UIListItem>();
	}

	UIListItemContainer GetItemContainer(int n)
	{
		if (scrContent.sceneItems.Length <= n)
			return null;
		return scrContent.sceneItems[n].GetComponent<UIListItemContainer>();
	}

	string SAFE_STRING(string[] str, int idx)
	{
		// Checks both ends, so a negative or too-large index yields an empty string instead of
		// throwing.
		if (str.Length <= idx || 0 > idx)
			return string.Empty;
		return str[idx];
	}

	void StartFadeSprite(UIButton btn)
	{
		// Linear 0.5 second alpha fade of the button sprite from transparent to opaque;
		// EndFadeSprite runs the same fade in reverse.
		FadeSpriteAlpha.Do(btn, EZAnimation.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 0f), new Color(1f, 1f, 1f, 1f),
							EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0f, null , null);
	}

	void EndFadeSprite(UIButton btn)
	{
		FadeSpriteAlpha.Do(btn, EZAnimation.ANIM_MODE.FromTo, new Color(1f, 1f, 1f, 1f), new Color(1f, 1f, 1f, 0f),
							EZAnimation.GetInterpolator(EZAnimation.EASING_TYPE.Linear), 0.5f, 0f, null, null);
	}

	IEnumerator HideButtons()
	{
		// Waits out the 0.5 second fade-out before hiding the buttons, so the fade is seen before
		// they disappear.
		yield return new WaitForSeconds(0.5f);
		btnHighNext.Hide(true);
		btnHighPrev.Hide(true);
		btnHighClose.Hide(true);
	}

	void HideView()
	{
        gameObject.SetActive(false);
    }

//======================================================================
// Events
//======================================================================
	void EventHide(IUIObject obj)
    {
		HideView();
	}

	void EventTabButtonOnOff(IUIObject obj)
	{
		// When all three buttons are hidden, their alpha is set to zero before they are unhidden
		// so they don't appear at full opacity, and then they fade in.
		if (btnHighNext.IsHidden() && btnHighPrev.IsHidden() && btnHighClose.IsHidden())
		{
			btnHighNext.SetColor(new Color(1f, 1f, 1f, 0f));
			btnHighPrev.SetColor(new Color(1f, 1f, 1f, 0f));
			btnHighClose.SetColor(new Color(1f, 1f, 1f, 0f));

			btnHighNext.Hide(false);
			btnHighPrev.Hide(false);
			btnHighClose.Hide(false);

			StartFadeSprite(btnHighNext);
			StartFadeSprite(btnHighPrev);
			StartFadeSprite(btnHighClose);
		}
		else
		{
			// The fade-out starts only once the Next button is fully opaque, so a tap during the
			// fade-in does nothing. The hide coroutine is restarted by name, so only the latest
			// tap's delay hides the buttons.
			if (btnHighNext.Color.a == 1f)
			{
				if (btnHighNext.Color.a == 1f)
				{
					if (btnHighNext.Color.a == 1f)
					{
						EndFadeSprite(btnHighNext);
						EndFadeSprite(btnHighPrev);
						EndFadeSprite(btnHighClose);
						StopCoroutine("HideButtons");
						StartCoroutine("HideButtons");
					}
				}
			}
		}
	}

	void EventHighNext(IUIObject obj)
	{
		// m_highImgage is the row last loaded by ShowIlliust. A "0" or empty link means there is
		// no neighbouring image, and otherwise the link value is passed to ShowIlliust as the row
		// key; EventHighPrev does the same with the previous link.
		if (m_highImgage == null)
		{
			return;
		}
		
		if ("0" == m_highImgage.m_NextHighURL || string.Empty == m_highImgage.m_NextHighURL)
		{
			return;
		}
		
		ShowIlliust(m_highImgage.m_NextHighURL);
	}

	void EventHighPrev(IUIObject obj)
	{
		if (m_highImgage == null)
		{
			return;
		}
		
		if("0" == m_highImgage.m_PrevHighURL || string.Empty == m_highImgage.m_PrevHighURL)
		{
			return;
		}
		
		ShowIlliust(m_highImgage.m_PrevHighURL);
	}

	void EventHighClose(IUIObject obj)
	{
		// Clears the image by giving the renderer a material copy with no texture, then closes the
		// window.
		Material mat		= new Material(rdHighView.material);
		mat.mainTexture		= null;

		rdHighView.material = mat;
		wndHighView.SetActive(false);
	}

	void EventCardTab(UICardSlot slot)
	{
		if ( null == slot )
			return;
		
		if ( slot._Table == null )
			return;

		ShowIlliust(slot._Table.m_illustTable);
	}

	void EventHighView(IUIObject obj)
	{
		if ( m_Table == null )
			return;
		ShowIlliust(m_Table.m_illustTable);
	}

	void EventVoice(IUIObject obj)
	{
		if ( m_Table == null )
			return;

		illustTableRow tr = TableManager._ILLUST.GetRow( m_Table.m_illustTable );
		if ( tr == null )
			return;
		
		M2Sound.Play(tr.m_Voice);
	}

	illustTableRow m_highImgage;
	void ShowIlliust(string illust_index)
	{
		// The row is stored even when it is null, and a null row makes next and previous do
		// nothing.
		m_highImgage = TableManager._ILLUST.GetRow(illust_index);
		if (m_highImgage == null)
		{
			return;
		}

		if (m_highImgage.m_HighURL == "0")
		{
			return;
		}

		wndHighView.SetActive(true);

		// The download runs as a coroutine; the loading popup opened next is closed by LoadImage
		// when the request ends, whether it failed or not.
		StartCoroutine(LoadImage(PatchManager.PatchRootURL + m_highImgage.m_HighURL, rdHighView));

		UIPopupLoading.instance.Show(30f);
	}

	IEnumerator LoadImage(string path, Renderer rd)
	{
		WWW www = new WWW(path);
		yield return www;
		UIPopupLoading.instance.Hide();
		if (www.error == null)
		{
			// LoadImageIntoTexture replaces the placeholder's size with that of the downloaded
			// image, and a new material copy carries it to the renderer; on error the current
			// image stays.
			Texture2D texture	= new Texture2D(1024, 1024, TextureFormat.ARGB32, false);
			www.LoadImageIntoTexture(texture);

			Material mat		= new Material(rd.material);
			mat.mainTexture		= texture;
			rd.material			= mat;
		}
		www.Dispose();
		www = null;
	}

// EnumUI
	public enum ePage
	{
		PAGE_1,
		PAGE_2,
	}
}
