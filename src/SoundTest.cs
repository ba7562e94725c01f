/*
 * Runs a test scene for previewing characters and their sounds. Awake builds a card list with at
 * most one card per resource and shows the first background. Start spawns two placeholder targets
 * and loads the saved clear color and sound delays. Update maps keys to map change, UI toggles,
 * actions, camera scroll and character movement, and OnGUI draws the panels. Clicking a card
 * spawns it through one of the two decks into playAction, which every action, move and tint call
 * works on and skips while it is unset. The path of each played sound reaches the screen through
 * the M2Sound event hooked in OnEnable.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;

public class SoundTest : MonoBehaviour
{

	#region [Inspector Variable]
	public Transform trCameraPosition;
	public ActionNormal emptyTarget;
	public ActionNormal playerTarget;

	public Camera clearCamera;
	public Camera[] zoomCamera;

	public Rect rtActionButton;
	public string[] strActionButtonList;
	public Rect rtCardListPosition;
	public Rect rtCardListViewRect;
	public Vector2 vCardListScroll;
	public Rect rtCardListButton;
	public Rect rtCardListToggle;

	public GameObject[] BGs;

	public Rect rtSoundPath;
	public Rect rtAnimationSpeed;
	public Rect rtResourceName;
	public Rect rtCharacterName;

	public Rect rtClearColor;
	public Rect rtZoom;

	public Rect rtSoundListPosition;
	public Rect rtSoundListViewRect;
	public Vector2 vSoundListScroll;
	public Rect rtSoundListBox;
	public Rect rtSoundListDelay;
	#endregion

	/// <summary>
	/// deck_p spawns cards with a non-zero m_DeckUniqueID on the left side, and deck_e spawns the
	/// rest on the right.
	/// </summary>
	protected	BaseDeck					deck_p;
	protected	BaseDeck					deck_e;
	/// <summary>
	/// Maps a display name to its card row, and its keys, in enumeration order, become the card
	/// list buttons.
	/// </summary>
	private		Dictionary<string, CardTableRow> m_TestList = new Dictionary<string, CardTableRow> ();

	private		bool						m_bHideUI;
	private		bool						m_bHideHelp;

	/// <summary>
	/// Index of the background NextMap shows next; it wraps to 0 once it reaches BGs.Length.
	/// </summary>
	private		int							m_MapScroll						= 0;
	private		StringBuilder				m_sbHelp						= new StringBuilder(); 
	/// <summary>
	/// Holds delay text per sound row, filled in Start in the sound table's enumeration order;
	/// UpdateSound pairs entry i with the i-th row of that same enumeration.
	/// </summary>
	private		List<string>				m_SoundDelayList				= new List<string>();

	protected	string						m_ResourceName					= string.Empty;
	protected	string						m_CharacterName					= string.Empty;

	private		string						m_strPlaySoundPath				= string.Empty;

	/// <summary>
	/// m_bColorChanged holds the tint last applied, so OnGUI calls UpdateColor only when the toggle
	/// differs from it; both start true, so nothing runs until the toggle is flipped.
	/// </summary>
	private		bool						m_bColor						= true;
	private		bool						m_bColorChanged					= true;

	private		float						m_fZoom							= 320f;
	private		float						m_fAnimaitonSpeed				= 1.0f;
	private		Color						m_crClearColor					= Color.magenta;

	private		BaseAction					playAction						= null;
	/// <summary>
	/// Static, so the spot set with WASD is shared by every instance of this component and each
	/// newly spawned character is placed there.
	/// </summary>
	private		static	Vector3				m_vCharacterPosition			= new Vector3(0, -210, 0);

	void Awake()
	{
		LcAudio._VolumeFX = 1.0f;
		AbilityManager.Init();
		deck_p = DEFINE.Find<DeckPlayer>();
		deck_p.Initialize(DEFINE.eAlliance.LEFT, new ItemTableRow(), 0f, new int[0]);

		deck_e = DEFINE.Find<DeckAI>();
		deck_e.Initialize(DEFINE.eAlliance.RIGHT, new ItemTableRow(), 0f, new int[0]);

		List<ResourceTableRow> rss = new List<ResourceTableRow>(TableManager._RESOURCE.m_Data.Values);
		List<CardTableRow> cards = new List<CardTableRow>(TableManager._CARD.m_Data.Values);

		// For each resource whose m_Viewer is 0, the first card pointing at it whose name is not
		// yet a key is added and the inner loop stops; resources with any other m_Viewer add no
		// card.
		foreach (ResourceTableRow res in rss)
		{
			foreach (CardTableRow card in cards)
			{
				if ((res as ResourceTableRow).m_Viewer != 0)
					continue;

				if (card.m_ResourceTable != res.m_UniqueIndex || this.m_TestList.ContainsKey(card.m_Name))
					continue;

				if (this.m_TestList.ContainsKey(M2String.To(card.m_Name)))
					continue;

				this.m_TestList.Add(M2String.To(card.m_Name), card);
				break;
			}
		}

		this.m_sbHelp.Append("ESC : Return Title\n");
		this.m_sbHelp.Append("F1 : Hide Help\n");
		this.m_sbHelp.Append("F3 : Map Change\n");
		this.m_sbHelp.Append("F4 : UI Hide/Show\n");
		this.m_sbHelp.Append("F5~F8 : Action\n");
		this.m_sbHelp.Append("< > : Camera Scroll\n");
		this.m_sbHelp.Append("WASD : Character Move\n");
		this.m_sbHelp.Append("Q/E : Character Rot\n");
		// Scroll content height matches OnGUI's button spacing of height plus 10: with 12 cards
		// and 30-pixel buttons it is 12 * 40 = 480.
		this.rtCardListViewRect.height = m_TestList.Count * (this.rtCardListButton.height + 10f);

		// The sound list is anchored 280 pixels from the right edge, and its content height uses
		// the same height-plus-5 spacing as UpdateSound's rows.
		this.rtSoundListPosition.x			= Screen.width - 280;
		this.rtSoundListViewRect.height		= TableManager._SOUND.m_Data.Count * (this.rtSoundListBox.height + 5f);

		// Shows the first background and leaves m_MapScroll at 1, so the first F3 press moves to
		// the second.
		NextMap();
	}

	void Start()
	{
		// Each placeholder is set up only if its data Create succeeds; it gets an empty resource
		// and card row, and its HP bar is hidden.
		if (emptyTarget._Data.Create(9999999, 0, 0, 0, DEFINE.eAlliance.RIGHT, new ItemTableRow()))
		{
			emptyTarget.SetResourceList(new ResourceTableRow());
			emptyTarget.Create(new CardTableRow(), "0", emptyTarget._Pos, null);
			emptyTarget._Data._HpBar.Hide(true);
		}

		if (playerTarget._Data.Create(9999999, 0, 0, 0, DEFINE.eAlliance.LEFT, new ItemTableRow()))
		{
			playerTarget.SetResourceList(new ResourceTableRow());
			playerTarget.Create(new CardTableRow(), "0", playerTarget._Pos, null);
			playerTarget._Data._HpBar.Hide(true);
		}

		// Loads the last saved background color and falls back to magenta for each channel
		// separately; OnGUI applies it to clearCamera in the first call where the two differ.
		this.m_crClearColor.r	= PlayerPrefs.GetFloat("CLEAR_COLOR_R", Color.magenta.r);
		this.m_crClearColor.g	= PlayerPrefs.GetFloat("CLEAR_COLOR_G", Color.magenta.g);
		this.m_crClearColor.b	= PlayerPrefs.GetFloat("CLEAR_COLOR_B", Color.magenta.b);

		// Sound Delay
		{
			List<SoundTableRow> soundrows = new List<SoundTableRow>(TableManager._SOUND.m_Data.Values);
			for (int i = 0; i < soundrows.Count; i++)
			{
				// A delay text saved under the row's unique index wins; otherwise the table delay
				// is formatted with two decimals, so 0.5 becomes "0.50".
				this.m_SoundDelayList.Add(PlayerPrefs.GetString(soundrows[i].m_UniqueIndex, soundrows[i].m_Delay.ToString("f2")));
			}
		}
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			SceneManager.ChangeScene(SCENE.eScene.TITLE);
		}

		if (Input.GetKeyDown(KeyCode.F1))
		{
			this.m_bHideHelp = (this.m_bHideHelp == true) ? false : true;
		}

		if (Input.GetKeyDown(KeyCode.F3))
		{
			NextMap();
		}

		if (Input.GetKeyDown(KeyCode.F4))
		{
			this.m_bHideUI = (this.m_bHideUI == true) ? false : true;
		}

		if (Input.GetKeyDown(KeyCode.F5))
		{
			// F5 to F8 send action indices 0 to 3; index 4 (move) is reachable only through an
			// on-screen button, and only if strActionButtonList has a fifth entry.
			this.EventActionButtonDown(0);
		}

		if (Input.GetKeyDown(KeyCode.F6))
		{
			this.EventActionButtonDown(1);
		}

		if (Input.GetKeyDown(KeyCode.F7))
		{
			this.EventActionButtonDown(2);
		}

		if (Input.GetKeyDown(KeyCode.F8))
		{
			this.EventActionButtonDown(3);
		}

		// 카메라 조절
		if (Input.GetKey(KeyCode.LeftArrow))
		{
			// Scrolls at 300 units per second scaled by Time.deltaTime, so the speed slider in
			// OnGUI also slows it; the left arrow raises x and the right arrow lowers it.
			Vector2 pos = this.trCameraPosition.position;
			pos.x += Time.deltaTime * 300.0f;
			this.trCameraPosition.position = pos;
		}
		if (Input.GetKey(KeyCode.RightArrow))
		{
			Vector2 pos = this.trCameraPosition.position;
			pos.x -= Time.deltaTime * 300.0f;
			this.trCameraPosition.position = pos;
		}

		// 캐릭터 조절
		if (Input.GetKey(KeyCode.W) && playAction)
		{
			// WASD edits the shared static position and copies it onto the character at 300 units
			// per second: W raises y, S lowers it, A raises x and D lowers it. The playAction test
			// uses the engine object's bool conversion, so a destroyed character is skipped as
			// well.
			m_vCharacterPosition.y += Time.deltaTime * 300.0f;
			playAction._Pos = m_vCharacterPosition;
		}

		if (Input.GetKey(KeyCode.S) && playAction)
		{
			m_vCharacterPosition.y -= Time.deltaTime * 300.0f;
			playAction._Pos = m_vCharacterPosition;
		}

		if (Input.GetKey(KeyCode.A) && playAction)
		{
			m_vCharacterPosition.x += Time.deltaTime * 300.0f;
			playAction._Pos = m_vCharacterPosition;
		}

		if (Input.GetKey(KeyCode.D) && playAction)
		{
			m_vCharacterPosition.x -= Time.deltaTime * 300.0f;
			playAction._Pos = m_vCharacterPosition;
		}
		if (Input.GetKeyDown(KeyCode.Q) && playAction)
		{
			// Q and E act once per key press, not while the key is held.
			playAction.RotateScale(Vector3.left);
		}
		if (Input.GetKeyDown(KeyCode.E) && playAction)
		{
			playAction.RotateScale(Vector3.right);
		}
	}

	void OnEnable()
	{
		// Adding the handler here and removing it in OnDisable keeps the static event from calling
		// this component while it is disabled.
		M2Sound._EventPlaySound += EventPlaySound;
	}

	void OnDisable()
	{
		M2Sound._EventPlaySound -= EventPlaySound;
	}

	void EventPlaySound(string path)
	{
		this.m_strPlaySoundPath = path;
	}

	void OnGUI()
	{
		// Help is checked before the hide-UI return, so F1 and F4 work independently of each
		// other.
		if (!this.m_bHideHelp)
		{
			GUI.Box(new Rect(Screen.width - 150, 10, 200, 200), this.m_sbHelp.ToString(), GUIStyle.none);
		}

		if (this.m_bHideUI == true)
			return;

		if (playAction)
		{
			for(int i=0; i<this.strActionButtonList.Length; i++)
			{
				Rect buttonPos = this.rtActionButton;
				// Buttons run left to right with a 10-pixel gap: with x 10 and width 80 they start
				// at 10, 100 and 190. A button's index is the action index passed on.
				buttonPos.x = this.rtActionButton.x + (this.rtActionButton.width + 10) * i;
				if (GUI.Button(buttonPos, this.strActionButtonList[i]))
				{
					this.EventActionButtonDown(i);
				}
			}
		}

		rtSoundPath.x = Screen.width / 2 - rtSoundPath.width / 2f;
		GUI.Box(this.rtSoundPath, this.m_strPlaySoundPath);

		this.vCardListScroll = GUI.BeginScrollView(this.rtCardListPosition, this.vCardListScroll, this.rtCardListViewRect);

#region [CardList]
		List<string> cardArray = new List<string>(this.m_TestList.Keys);
		for (int i = 0; i < cardArray.Count; i++)
		{
			Rect trans = this.rtCardListButton;
			trans.y = this.rtCardListButton.y + (this.rtCardListButton.height + 10) * i;
			if (GUI.Button(trans, cardArray[i]))
			{
				this.EventCardListButtonDown(this.m_TestList[cardArray[i]]);
			}
		}
#endregion
		GUI.EndScrollView();

		this.rtAnimationSpeed.x = Screen.width / 2 - rtAnimationSpeed.width / 2f;
		// The 0 to 1 slider sets Time.timeScale directly, so it slows animations and every
		// time-scaled move; 1 is normal speed and 0 freezes.
		m_fAnimaitonSpeed = GUI.HorizontalSlider(this.rtAnimationSpeed, m_fAnimaitonSpeed, 0f, 1f);
		if (m_fAnimaitonSpeed != Time.timeScale)
			Time.timeScale = m_fAnimaitonSpeed;

		GUI.TextArea(this.rtResourceName, this.m_ResourceName);
		GUI.Box(this.rtCharacterName, this.m_CharacterName);

		if (this.clearCamera)
		{
			Rect pos = this.rtClearColor;
			pos.x = Screen.width - this.rtClearColor.width - 5;
			// The three color rows stack up from the bottom-right corner, each with a 30-pixel
			// label box to its left.
			pos.y = Screen.height - (this.rtClearColor.height * 3f) - 5;

			GUI.Box(new Rect(pos.x - 30f, pos.y, 30f, pos.height), "R");
			m_crClearColor.r = GUI.HorizontalSlider(pos, m_crClearColor.r, 0f, 1f);

			pos.y += this.rtClearColor.height;
			GUI.Box(new Rect(pos.x - 30f, pos.y, 30f, pos.height), "G");
			m_crClearColor.g = GUI.HorizontalSlider(pos, m_crClearColor.g, 0f, 1f);

			pos.y += this.rtClearColor.height;
			GUI.Box(new Rect(pos.x - 30f, pos.y, 30f, pos.height), "B");
			m_crClearColor.b = GUI.HorizontalSlider(pos, m_crClearColor.b, 0f, 1f);

			// Prefs are written only when the sliders have moved the color away from the camera's
			// current one.
			if (this.clearCamera.backgroundColor != m_crClearColor)
			{
				this.clearCamera.backgroundColor = m_crClearColor;
				PlayerPrefs.SetFloat("CLEAR_COLOR_R", m_crClearColor.r);
				PlayerPrefs.SetFloat("CLEAR_COLOR_G", m_crClearColor.g);
				PlayerPrefs.SetFloat("CLEAR_COLOR_B", m_crClearColor.b);
			}
		}

		rtZoom.x = Screen.width - rtZoom.width - 5;
		// The zoom row sits just above the color sliders, offset by three rtClearColor heights
		// even when clearCamera is unset.
		rtZoom.y = Screen.height - (this.rtClearColor.height * 3f) - rtZoom.height - 5;
		GUI.Box(new Rect(rtZoom.x - 50f, rtZoom.y, 50f, rtZoom.height), "Zoom");
		// The zoom ranges from 100 to 320 and starts at 320, and it is written to every zoom
		// camera's orthographic size on each call.
		m_fZoom = GUI.HorizontalSlider(this.rtZoom, m_fZoom, 100f, 320f);

		foreach(Camera cam in this.zoomCamera)
		{
			cam.orthographicSize = m_fZoom;
		}

		this.m_bColor = GUI.Toggle(new Rect(Screen.width - 200f, 5f, 100f, 30f), this.m_bColor, "color");
		if (this.m_bColor != this.m_bColorChanged)
		{
			this.m_bColorChanged = this.m_bColor;
			this.UpdateColor();
		}
	}

	private void NextMap()
	{
		// The index resets before use, so with three backgrounds successive calls show 0, 1, 2, 0.
		if(this.m_MapScroll >= BGs.Length)
			this.m_MapScroll = 0;

		for(int i=0; i<BGs.Length; i++)
		{
			BGs[i].SetActive(i == this.m_MapScroll);
		}

		this.m_MapScroll++;
	}

	private void EventActionButtonDown(int idx)
	{
		if (!playAction)
			return;

		// Indices follow F5 to F8 order, and any other index does nothing.
		switch(idx)
		{
			case 0:// Idle
				playAction._StateMachine.ChangeState(State_Idle_Battle.New());
				break;

			case 1:// Attack
				// Sets the attack delay to 0 before the switch, since State_Attack.Enter falls
				// back to idle while m_tmAttackDelay reports progress.
				playAction.m_tmAttackDelay.Set(0f);
				playAction._StateMachine.ChangeState(State_Attack.instance);
				break;

			case 2:// Skill
				playAction.UseSkill();
				break;

			case 3:// Dead
				playAction._StateMachine.ChangeState(State_Dead.New(100f));
				break;

			case 4:// Move
				playAction._StateMachine.ChangeState(State_SoundMove.New());
				break;
		}
	}

	private void EventCardListButtonDown(CardTableRow tb)
	{
		// Hides every pooled object first so only the newly spawned card is on screen.
		GameObjectPool.instance.HideAll();

		this.m_CharacterName = M2String.To(tb.m_Name);
		this.m_ResourceName = tb.m_ResourceTable;
		GameObject own = null;
		// A non-zero m_DeckUniqueID picks the player deck and 0 picks the AI deck; a null result
		// ends here before any sound plays.
		if (0 != tb.m_DeckUniqueID)
		{
			own = this.deck_p.UseCard(tb, Vector3.zero);
		}
		else
		{
			own = this.deck_e.UseCard(tb, Vector3.zero);
		}

		if (null == own)
			return;

		M2Sound.Play(tb.m_UsingSound);
		playAction = own.GetComponent<BaseAction>();
		if (playAction)
		{
			if (playAction._Data._HpBar)
				playAction._Data._HpBar.Hide(true);

			// Only these four data types are parked: movement off, idle battle state, placed at
			// the shared position and tinted. Other types keep the state UseCard gave them.
			if (playAction._Data._DataType == DEFINE.eDataType.UNIT
				|| playAction._Data._DataType == DEFINE.eDataType.OBJECT
				|| playAction._Data._DataType == DEFINE.eDataType.OBJECT_NON
				|| playAction._Data._DataType == DEFINE.eDataType.BOSS_UNIT)
			{
				playAction._IsMove = false;
				playAction._StateMachine.ChangeState(State_Idle_Battle.New());
				playAction._Pos = m_vCharacterPosition;
				this.UpdateColor();
			}
		}
	}

	private void UpdateColor()
	{
		if (!playAction)
			return;

		// Renderer.materials returns this renderer's own material instances, so the white or black
		// _Color tint reaches only this character.
		Renderer[] rens = playAction.GetComponentsInChildren<Renderer>();
		foreach (Renderer ren in rens)
		{
			if (!ren)
				continue;

			foreach (Material mat in ren.materials)
			{
				mat.SetColor("_Color", (this.m_bColor) ? Color.white : Color.black);
			}
		}
	}

	private void UpdateSound()
	{
		this.vSoundListScroll = GUI.BeginScrollView(this.rtSoundListPosition, this.vSoundListScroll, this.rtSoundListViewRect);

		#region [Sound List]
		List<SoundTableRow> soundrows = new List<SoundTableRow>(TableManager._SOUND.m_Data.Values);
		for (int i = 0; i < soundrows.Count; i++)
		{
			Rect box			= this.rtSoundListBox;
			Rect delay			= this.rtSoundListDelay;
			// The label and the delay field share each row's y, so a row with height 20 sits 25
			// pixels below the one before it.
			box.y				= this.rtSoundListBox.y + (this.rtSoundListBox.height + 5) * i;
			delay.y				= this.rtSoundListBox.y + (this.rtSoundListBox.height + 5) * i;
			GUI.Box(box, soundrows[i].m_UniqueIndex);
			m_SoundDelayList[i]	= GUI.TextField(delay, m_SoundDelayList[i]);

			float tryValue = 0f;
			// Only text that parses as a float updates the row's m_Delay and its pref, which is
			// stored with two decimals; any other text stays in the field only.
			if (float.TryParse(m_SoundDelayList[i], out tryValue))
			{
				soundrows[i].m_Delay = tryValue;
				PlayerPrefs.SetString(soundrows[i].m_UniqueIndex, soundrows[i].m_Delay.ToString("f2"));
			}
		}
		#endregion

		GUI.EndScrollView();

		if (GUI.Button(new Rect(Screen.width - 360, 120, 80, 50), "Save"))
		{
			// Writes one "uniqueIndex,delayText" line per sound row to sound_delay.txt, resolved
			// against the working directory, using the field text as typed.
			TextWriter writer = new StreamWriter("sound_delay.txt");

			List<SoundTableRow> saverows = new List<SoundTableRow>(TableManager._SOUND.m_Data.Values);
			for (int i = 0; i < saverows.Count; i++)
			{
				System.Text.StringBuilder strText = new System.Text.StringBuilder();
				strText.Append(saverows[i].m_UniqueIndex);
				strText.Append(",");
				strText.Append(m_SoundDelayList[i]);
				writer.WriteLine(strText.ToString());
			}

			writer.Close();
		}
	}
}
