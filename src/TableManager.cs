/*
 * Holds the game's data tables in one Unity component that persists across scenes and is reached
 * through a singleton that is found or created on first use. Static shortcuts read the current
 * instance's table properties. AllLoadTable fills the tables: it collects every text asset from an
 * asset bundle, keys each text by its asset name, and parses every known name into a new table
 * list through LoadTableFromText, one text line per row. Wave and boss wave rows are then
 * regrouped by group ID into the dictionaries that _WAVE and _BOSS_WAVE return. LoadTable offers a
 * second, static path that reads one table from Resources. Until a table is loaded, its property
 * is null.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class TableManager : MonoBehaviour {    
    /// <summary>
    /// Cached instance. The instance getter fills it on first use, either by finding a TableManager
    /// already in the scene or by creating one.
    /// </summary>
    private static TableManager singleton;
    public static string MEDIA_PATH = "CSV/";
    public static string MEDIA_EXT  = System.String.Empty;
	
    /// <summary>
    /// Wave rows bucketed by m_GroupID. InitWaveGroup rebuilds this each time a WaveTable text is
    /// loaded, and _WAVE returns this dictionary instead of the raw wave table.
    /// </summary>
    public Dictionary<int, List<WaveTableRow>> m_WaveGroupList = new Dictionary<int, List<WaveTableRow>>();
    /// <summary>
    /// Boss wave rows bucketed by m_GroupID. InitBossWaveGroup rebuilds this when a BossWaveTable
    /// text is loaded, and _BOSS_WAVE returns it.
    /// </summary>
    public Dictionary<int, List<BossWaveTableRow>> m_BossWaveGroupList = new Dictionary<int, List<BossWaveTableRow>>();
	
    public CardTableList m_CardTable { get; protected set; }
    /// <summary>
    /// Every static shortcut goes through instance. Reading one before any TableManager exists
    /// creates an empty component, and that table property is still null until AllLoadTable has
    /// loaded its text.
    /// </summary>
    public static CardTableList _CARD { get { return instance.m_CardTable; } }
	
    public AlbumTableList m_AlbumTable { get; protected set; }
    public static AlbumTableList _ALBUM { get { return instance.m_AlbumTable; } }
	
    public ResourceTableList m_ResourceTable { get; protected set; }
    public static ResourceTableList _RESOURCE { get { return instance.m_ResourceTable; } }
	
    public illustTableList m_illustTable { get; protected set; }
    public static illustTableList _ILLUST { get { return instance.m_illustTable; } }
	
    public DataTableList m_DataTable { get; protected set; }
    public static DataTableList _DATA { get { return instance.m_DataTable; } }
	
    public AddtionDataTableList m_AddtionDataTable { get; protected set; }
    public static AddtionDataTableList  _ADDTION_DATA{ get { return instance.m_AddtionDataTable; } }
    
    public LevelDataTableList m_LevelDataTable { get; protected set; }
    public static LevelDataTableList  _LEVEL_DATA{ get { return instance.m_LevelDataTable; } }
    
    public AbilityTableList m_AbilityTable { get; protected set; }
    public static AbilityTableList _ABILITY { get { return instance.m_AbilityTable; } }
    
    public WaveTableList m_WaveTable { get; protected set; }
    /// <summary>
    /// Returns the grouped dictionary, not m_WaveTable. Index it by group ID to get that group's
    /// rows. The property stays an empty dictionary until a WaveTable text has been loaded.
    /// </summary>
    public static Dictionary<int, List<WaveTableRow>> _WAVE { get { return instance.m_WaveGroupList; } }
	
    public ScenarioGroupTableList m_ScenarioGroupTable { get; protected set; }
    public static ScenarioGroupTableList _SCENARIO_GROUP { get { return instance.m_ScenarioGroupTable; } }
    
    public ScenarioStageTableList m_ScenarioTable { get; protected set; }
    public static ScenarioStageTableList _SCENARIO_STAGE { get { return instance.m_ScenarioTable; } }

    public TutorialTableList m_TutorialTable { get; protected set; }
    public static TutorialTableList _TUTORIAL { get { return instance.m_TutorialTable; } }
    
    public BuffTableList m_BuffTable { get; protected set; }
    public static BuffTableList _BUFF { get { return instance.m_BuffTable; } }

    public SoundTableList m_SoundTable { get; protected set; }
    public static SoundTableList _SOUND { get { return instance.m_SoundTable; } }
    
    public StringTableList m_StringTable { get; protected set; }
    public static StringTableList _STRING { get{ return instance.m_StringTable; } }
    
    public StringCardTableList m_StringCardTable { get;protected set; }
    public static StringCardTableList _STRING_CARD {get{return instance.m_StringCardTable;}}
    
    public MessageboxTableList m_MessageboxTable { get; protected set; }
    public static MessageboxTableList _MESSAGEBOX { get { return instance.m_MessageboxTable; } }
    
    public ItemTableList m_ItemTable { get; protected set; }
    public static ItemTableList _ITEM { get { return instance.m_ItemTable; } }
    
    public BoosterTableList m_BoosterTable { get; protected set; }
    public static BoosterTableList _BOOSTER { get { return instance.m_BoosterTable; } }
    
    public AccountTableList m_AccountTable { get; protected set; }
    public static AccountTableList _ACCOUNT { get { return instance.m_AccountTable; } }
    
    public EventTableList m_EventTable { get; protected set; }
    public static EventTableList _EVENT { get { return instance.m_EventTable; } }
    
    public EffectTableList m_EffectTable { get; protected set; }
    public static EffectTableList _EFFECT { get { return instance.m_EffectTable; } }
    
    public BattleStageGroupTableList m_BattleStageGroupTable { get; protected set; }
    public static BattleStageGroupTableList _BATTLE_STAGE_GROUP { get { return instance.m_BattleStageGroupTable; } }
    
    public BattleStageTableList m_BattleStageTable { get; protected set; }
    public static BattleStageTableList _BATTLE_STAGE { get { return instance.m_BattleStageTable; } }
    
    public BattleStageGroupClearRewardTableList m_BattleGroupClearRewradTable { get; protected set; }
    public static BattleStageGroupClearRewardTableList _BATTLE_GROUP_CLEAR_REWARD { get { return instance.m_BattleGroupClearRewradTable; } }
    
    public BattleWaveTableList m_BattleWaveTable { get; protected set; }
    public static BattleWaveTableList _BATTLE_WAVE { get { return instance.m_BattleWaveTable; } }
    
    public MonsterWaveTableList m_MonsterWaveTable { get; protected set; }
    public static MonsterWaveTableList _MONSTER_WAVE { get { return instance.m_MonsterWaveTable; } }
    
    public BattleWaveRewardTableList m_BattleWaveRewardTable { get; protected set; }
    public static BattleWaveRewardTableList _BATTLE_WAVE_REWARD { get { return instance.m_BattleWaveRewardTable; } }

    public BossStageTableList m_BossStageTable { get; protected set; }
    public static BossStageTableList _BOSS_STAGE { get { return instance.m_BossStageTable; } }
    
    public BossWaveTableList m_BossWaveTable { get; protected set; }
    /// <summary>
    /// Like _WAVE, this returns the boss rows grouped by group ID, not m_BossWaveTable itself.
    /// </summary>
    public static Dictionary<int, List<BossWaveTableRow>> _BOSS_WAVE { get { return instance.m_BossWaveGroupList; } }
    
    public ArenaStageTableList m_ArenaStageTable { get; protected set; }
    public static ArenaStageTableList _ARENA_STAGE { get { return instance.m_ArenaStageTable; } }
    
    public ArenaWaveTableList m_ArenaWaveTable { get; protected set; }
    public static ArenaWaveTableList _ARENA_WAVE { get { return instance.m_ArenaWaveTable; } }
    
    public ArenaWaveManagerTableList m_ArenaWaveManagerTable { get; protected set; }
    public static ArenaWaveManagerTableList _ARENA_WAVE_MANAGER { get { return instance.m_ArenaWaveManagerTable; } }
    
    public PresentTableList m_PresentTable { get; protected set; }
    public static PresentTableList _PRESENT { get { return instance.m_PresentTable; } }
    
    public BillingTableList m_BillingTable { get; protected set; }
    public static BillingTableList _BILLING { get { return instance.m_BillingTable; } }
    
    public CreditTableList m_CreditTable { get; protected set; }
    public static CreditTableList _CREDIT { get { return instance.m_CreditTable; } }
    
    public BanNameTableList m_BanNameTable { get; protected set; }
    public static BanNameTableList _BAN_NAME { get { return instance.m_BanNameTable; } }
    
    public TipTableList m_TipTable { get; protected set; }
    public static TipTableList _TIP { get { return instance.m_TipTable; } }

    public SpecialScenarioStageTableList m_SpecialScenario { get; protected set; }
    public static SpecialScenarioStageTableList _SPECIAL_SCENARIO { get { return instance.m_SpecialScenario; } }
    
    public SpecialScenarioGroupTableList m_SpecialScenarioGroup { get; protected set; }
    public static SpecialScenarioGroupTableList _SPECIAL_SCENARIO_GROUP { get { return instance.m_SpecialScenarioGroup; } }

    public LoginEventTableList m_LoginEvent { get; protected set; }
    public static LoginEventTableList _LOGIN_EVENT { get { return instance.m_LoginEvent; } }

    public DamageTableList m_DamageTable { get; protected set; }
    public static DamageTableList _DMG { get { return instance.m_DamageTable; } }
    
    public ArenaRewardTableList m_ArenaRewardTable { get; protected set; }
    public static ArenaRewardTableList _ARENA_REWARD { get { return instance.m_ArenaRewardTable; } }

    public SoundManagerTableList m_SoundManagerTable { get; protected set; }
    /// <summary>
    /// Returns a single row: the one keyed "1" in the sound manager table's m_Data. That table must
    /// be loaded and must contain that key before this is read, because the getter dereferences
    /// m_SoundManagerTable directly.
    /// </summary>
    public static SoundManagerTableRow _SOUND_MANAGER { get { return instance.m_SoundManagerTable.m_Data["1"]; } }

    public ScenarioTipTableList m_ScenarioTip { get; protected set; }
    public static ScenarioTipTableList _SCENARIO_TIP { get { return instance.m_ScenarioTip; } }

    public FAQTableList m_FAQTable { get; protected set; }
    public static FAQTableList _FAQ { get { return instance.m_FAQTable; } }

    /// <summary>
    /// Lazy singleton getter. The first check reuses the cached reference. The second check runs
    /// only if no scene object was found, so at most one component is created per call.
    /// </summary>
    public static TableManager instance {
        get {
            if ( singleton == null ) {
                // FindObjectOfType searches the loaded scene objects, so a TableManager placed in
                // a scene is picked up before a new one is made.
                singleton = FindObjectOfType( typeof(TableManager) ) as TableManager;
            }
            if ( singleton == null ) {
                // Fallback: builds a new GameObject named after the type and adds this component
                // to it. Adding the component runs its Awake, which marks the object to survive
                // scene loads.
                GameObject go = new GameObject( typeof(TableManager).ToString() );
                singleton = go.AddComponent( typeof(TableManager) ) as TableManager;
            }
            return singleton;
        }
    }
    /////////////////////////////////////////////////////////////////////////////////////////
    // Implement Methods
    /////////////////////////////////////////////////////////////////////////////////////////
    void Awake() {
        // Counts every live TableManager, including this one.
        UnityEngine.Object[] table_objs = GameObject.FindObjectsOfType( this.GetType() );
        // When another instance already exists, this one is not marked persistent. It therefore
        // goes away with its scene, while the first instance survives scene changes.
        if ( table_objs.Length > 1 ) {
            return;
        }
        DontDestroyOnLoad( this.transform.gameObject );
    }
	
    void OnApplicationQuit() {
        // Tears the object down when the application quits.
        Destroy( this.gameObject );
    }
	
    void Start () {	
    }
	
    void Update () {
    }
	
    public void Initialize() {
    }
    //////////////////////////////////////////
    // Func
    //////////////////////////////////////////
    private void InitWaveGroup()
    {
        // Clearing first means a second load of WaveTable replaces the groups instead of appending
        // duplicate rows to them.
        m_WaveGroupList.Clear();
        // Reads the parsed rows from the wave table's int-keyed dictionary. Within a group, rows
        // keep the dictionary's enumeration order.
        Dictionary<int, WaveTableRow>.ValueCollection list = m_WaveTable.m_Data.Values;
        foreach ( WaveTableRow wave in list )
        {
            if ( m_WaveGroupList.ContainsKey( wave.m_GroupID ) == false )
            {
                m_WaveGroupList.Add( wave.m_GroupID, new List<WaveTableRow>() );
            }

            // Example: rows with group IDs 3, 5 and 3, in that order, give {3: [first, third], 5:
            // [second]}.
            m_WaveGroupList[wave.m_GroupID].Add( wave );
        }
    }

    private void InitBossWaveGroup()
    {
        // Same grouping as InitWaveGroup, applied to the boss wave table. Clearing first keeps a
        // reload from duplicating rows.
        m_BossWaveGroupList.Clear();
        Dictionary<int, BossWaveTableRow>.ValueCollection list = m_BossWaveTable.m_Data.Values;
        foreach (BossWaveTableRow wave in list)
        {
            if (m_BossWaveGroupList.ContainsKey(wave.m_GroupID) == false)
            {
                m_BossWaveGroupList.Add(wave.m_GroupID, new List<BossWaveTableRow>());
            }

            // Rows with the same m_GroupID collect in one list, in enumeration order.
            m_BossWaveGroupList[wave.m_GroupID].Add(wave);
        }
    }

    /// <summary>
    /// Static loader for a single table stored under Resources. The filename is a Resources path
    /// passed to Resources.Load. A missing asset is only logged, and tableList is left as it was.
    /// Parsing matches LoadTableFromText.
    /// </summary>
    public static void LoadTable( string filename, BaseTableList tableList ) {
        string buffer = string.Empty;
        TextAsset  textAsset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
        if ( null == textAsset ) {
            Debug.Log("null == textAsset : "+filename);
            return;
        }
        buffer = textAsset.text;
        // Splits on '\n' only, so with CRLF line endings each piece keeps a trailing '\r'.
        // Example: "ID,Name\r\n1,A$$B\r\n" gives ["ID,Name\r", "1,A$$B\r", ""].
        string[] strSplit = buffer.Split( '\n' );
        // Starting at 1 skips the first line, which is treated as the header row.
        for ( int i=1; i<strSplit.Length; ++i ) {
            // Empty pieces, such as the one after a final newline, are skipped.
            if ( strSplit[i].Length > 0 ) {
                // Keeps only the text before the first '\r'. In the example above, "1,A$$B\r"
                // becomes "1,A$$B". A blank CRLF line is the piece "\r", which passes the length
                // check and reaches SetRow as an empty string.
                if (strSplit[i].Contains("\r")) {
                    var tokens = strSplit[i].Split('\r');
                    // "$$" is turned into a real newline, so a cell can hold multi-line text. Here
                    // "1,A$$B" reaches SetRow as "1,A", newline, "B".
                    tableList.SetRow(tokens[0].Replace("$$", "\n"));
                }
                else
                {
                    tableList.SetRow( strSplit[i].Replace("$$","\n") );
                }
            }
        }
    }

    public void LoadTableFromText(string text, BaseTableList tableList)
    {
        string[] strSplit = text.Split('\n');
        for (int i = 1; i < strSplit.Length; ++i)
        {
            if (strSplit[i].Length > 0)
            {
                if (strSplit[i].Contains("\r"))
                {
                    var tokens = strSplit[i].Split('\r');
                    tableList.SetRow(tokens[0].Replace("$$", "\n"));
                }
                else
                {
                    tableList.SetRow(strSplit[i].Replace("$$", "\n"));
                }
            }
        }
    }
    //////////////////////////////////
    // Load Table File All
    //////////////////////////////////
    public void AllLoadTable(AssetBundle bundle)
    {
        var texts = new Dictionary<string, string>();
        // Loads every asset in the bundle at once. The loop below keeps only the text assets.
        UnityEngine.Object[] lists = bundle.LoadAll();
        foreach (UnityEngine.Object data in lists)
        {
            // Exact type comparison: only assets whose runtime type is TextAsset itself are
            // collected.
            if (data.GetType() == typeof(TextAsset))
            {
                TextAsset ta = (TextAsset)data;
                // If a cast result is null, the whole method returns at once. No table is built
                // and the bundle is not unloaded.
                if (null == ta)
                    return;
                // Keys are asset names, which the blocks below look up by fixed strings.
                // Dictionary.Add throws if two text assets share a name, so the method stops
                // before any table is rebuilt.
                texts.Add(data.name, ta.text);
            }
        }
        //Asset번들을 unload시킨다 (Object까지 지워질 필요는 없다)
        bundle.Unload(false);

        //Resource
        if (texts.ContainsKey("ResourceTable"))
        {
            // Each block below runs only when the bundle has a text with that exact name. It then
            // replaces the property with a fresh list, so old rows are dropped. A table absent
            // from the bundle keeps its earlier content, or stays null.
            m_ResourceTable = new ResourceTableList();
            LoadTableFromText(texts["ResourceTable"], m_ResourceTable);
        }
        //illust
        if (texts.ContainsKey("illustTable"))
        {
            m_illustTable = new illustTableList();
            LoadTableFromText(texts["illustTable"], m_illustTable);
        }
        //Card
        if (texts.ContainsKey("CardTable"))
        {
            m_CardTable = new CardTableList();
            // Card rows are parsed into a new list. Callers that held the old CardTableList keep
            // that old object, because the property now points to the new one.
            LoadTableFromText(texts["CardTable"], m_CardTable);
        }
        //Album
        if (texts.ContainsKey("AlbumTable"))
        {
            m_AlbumTable = new AlbumTableList();
            LoadTableFromText(texts["AlbumTable"], m_AlbumTable);
        }
        //Data
        if (texts.ContainsKey("DataTable"))
        {
            m_DataTable = new DataTableList();
            LoadTableFromText(texts["DataTable"], m_DataTable);
        }
        //AddtionData
        if (texts.ContainsKey("AddtionDataTable"))
        {
            m_AddtionDataTable = new AddtionDataTableList();
            LoadTableFromText(texts["AddtionDataTable"], m_AddtionDataTable);
        }
        //LevelData
        if (texts.ContainsKey("LevelDataTable"))
        {
            m_LevelDataTable = new LevelDataTableList();
            LoadTableFromText(texts["LevelDataTable"], m_LevelDataTable);
        }
        //Tutorial
        if (texts.ContainsKey("TutorialTable"))
        {
            m_TutorialTable = new TutorialTableList();
            LoadTableFromText(texts["TutorialTable"], m_TutorialTable);
        }
        //Ability
        if (texts.ContainsKey("AbilityTable"))
        {
            m_AbilityTable = new AbilityTableList();
            LoadTableFromText(texts["AbilityTable"], m_AbilityTable);
        }
        //Wave
        if (texts.ContainsKey("WaveTable"))
        {
            m_WaveTable = new WaveTableList();
            LoadTableFromText(texts["WaveTable"], m_WaveTable);
            // Must follow the load, because InitWaveGroup reads m_WaveTable.m_Data. If the bundle
            // has no WaveTable, the groups stay as they were.
            InitWaveGroup();
        }
        //ScenarioStage
        if (texts.ContainsKey("ScenarioStageTable"))
        {
            m_ScenarioTable = new ScenarioStageTableList();
            LoadTableFromText(texts["ScenarioStageTable"], m_ScenarioTable);
        }
        //ScenarioGroup
        if (texts.ContainsKey("ScenarioGroupTable"))
        {
            m_ScenarioGroupTable = new ScenarioGroupTableList();
            LoadTableFromText(texts["ScenarioGroupTable"], m_ScenarioGroupTable);
        }
        //BattleStage
        if (texts.ContainsKey("BattleStageTable"))
        {
            m_BattleStageTable = new BattleStageTableList();
            LoadTableFromText(texts["BattleStageTable"], m_BattleStageTable);
        }
        //BattleGroupClearRewrad
        if (texts.ContainsKey("BattleStageGroupClearRewardTable"))
        {
            m_BattleGroupClearRewradTable = new BattleStageGroupClearRewardTableList();
            // The asset name "BattleStageGroupClearRewardTable" fills the property spelled
            // m_BattleGroupClearRewradTable, which _BATTLE_GROUP_CLEAR_REWARD reads.
            LoadTableFromText(texts["BattleStageGroupClearRewardTable"], m_BattleGroupClearRewradTable);
        }
        //BattleWaveTable
        if (texts.ContainsKey("BattleWaveTable"))
        {
            m_BattleWaveTable = new BattleWaveTableList();
            LoadTableFromText(texts["BattleWaveTable"], m_BattleWaveTable);
        }
        //MonsterWaveTable
        if (texts.ContainsKey("MonsterWaveTable"))
        {
            m_MonsterWaveTable = new MonsterWaveTableList();
            LoadTableFromText(texts["MonsterWaveTable"], m_MonsterWaveTable);
        }
        //BattleWaveRewardTable
        if (texts.ContainsKey("BattleWaveRewardTable"))
        {
            m_BattleWaveRewardTable = new BattleWaveRewardTableList();
            LoadTableFromText(texts["BattleWaveRewardTable"], m_BattleWaveRewardTable);
        }
        //_BOSS_STAGE
        if (texts.ContainsKey("BossStageTable"))
        {
            m_BossStageTable = new BossStageTableList();
            LoadTableFromText(texts["BossStageTable"], m_BossStageTable);
        }
        //_BOSS_WAVE
        if (texts.ContainsKey("BossWaveTable"))
        {
            m_BossWaveTable = new BossWaveTableList();
            LoadTableFromText(texts["BossWaveTable"], m_BossWaveTable);
            // Same ordering rule as the wave table: the boss groups are rebuilt only after
            // m_BossWaveTable has been replaced and filled.
            InitBossWaveGroup();
        }
        //Buff
        if (texts.ContainsKey("BuffTable"))
        {
            m_BuffTable = new BuffTableList();
            LoadTableFromText(texts["BuffTable"], m_BuffTable);
        }
        //Sound
        if (texts.ContainsKey("SoundTable"))
        {
            m_SoundTable = new SoundTableList();
            LoadTableFromText(texts["SoundTable"], m_SoundTable);
        }
        //String
        if (texts.ContainsKey("StringTable"))
        {
            m_StringTable = new StringTableList();
            // The string table is rebuilt here. Readers of _STRING see the new rows as soon as
            // this returns.
            LoadTableFromText(texts["StringTable"], m_StringTable);
        }
        //String card
        if (texts.ContainsKey("StringCardTable"))
        {
            m_StringCardTable = new StringCardTableList();
            LoadTableFromText(texts["StringCardTable"], m_StringCardTable);
        }
        //Messagebox
        if (texts.ContainsKey("MessageboxTable"))
        {
            m_MessageboxTable = new MessageboxTableList();
            LoadTableFromText(texts["MessageboxTable"], m_MessageboxTable);
        }
        //Item
        if (texts.ContainsKey("ItemTable"))
        {
            m_ItemTable = new ItemTableList();
            LoadTableFromText(texts["ItemTable"], m_ItemTable);
        }
        //Booster
        if (texts.ContainsKey("BoosterTable"))
        {
            m_BoosterTable = new BoosterTableList();
            LoadTableFromText(texts["BoosterTable"], m_BoosterTable);
        }
        //Account
        if (texts.ContainsKey("AccountTable"))
        {
            m_AccountTable = new AccountTableList();
            LoadTableFromText(texts["AccountTable"], m_AccountTable);
        }
        //Event
        if (texts.ContainsKey("EventTable"))
        {
            m_EventTable = new EventTableList();
            LoadTableFromText(texts["EventTable"], m_EventTable);
        }
        //Effect
        if (texts.ContainsKey("EffectTable"))
        {
            m_EffectTable = new EffectTableList();
            LoadTableFromText(texts["EffectTable"], m_EffectTable);
        }
        //ArenaStage
        if (texts.ContainsKey("ArenaStageTable"))
        {
            m_ArenaStageTable = new ArenaStageTableList();
            LoadTableFromText(texts["ArenaStageTable"], m_ArenaStageTable);
        }
        //ArenaWave
        if (texts.ContainsKey("ArenaWaveTable"))
        {
            m_ArenaWaveTable = new ArenaWaveTableList();
            LoadTableFromText(texts["ArenaWaveTable"], m_ArenaWaveTable);
        }
        //ArenaWaveManager
        if(texts.ContainsKey("ArenaWaveManagerTable"))
        {
            m_ArenaWaveManagerTable = new ArenaWaveManagerTableList();
            // Only the new ArenaWaveManagerTable text replaces this table. The arena stage and
            // arena wave tables are loaded by their own separate blocks.
            LoadTableFromText(texts["ArenaWaveManagerTable"], m_ArenaWaveManagerTable);
        }
        //PRESENT
        if(texts.ContainsKey("PresentTable"))
        {
            m_PresentTable = new PresentTableList();
            LoadTableFromText(texts["PresentTable"], m_PresentTable);
        }
        //Billing
        if(texts.ContainsKey("BillingTable"))
        {
            m_BillingTable = new BillingTableList();
            LoadTableFromText(texts["BillingTable"], m_BillingTable);
        }
        //Credit
        if(texts.ContainsKey("CreditTable"))
        {
            m_CreditTable = new CreditTableList();
            LoadTableFromText(texts["CreditTable"], m_CreditTable);
        }
        //BanName
        if(texts.ContainsKey("BanNameTable"))
        {
            m_BanNameTable = new BanNameTableList();
            LoadTableFromText(texts["BanNameTable"], m_BanNameTable);
        }
        //Tip
        if(texts.ContainsKey("TipTable"))
        {
            m_TipTable = new TipTableList();
            LoadTableFromText(texts["TipTable"], m_TipTable);
        }
        //SpecialScenarioStage
        if(texts.ContainsKey("SpecialScenarioStageTable"))
        {
            m_SpecialScenario = new SpecialScenarioStageTableList();
            // The "SpecialScenarioStageTable" asset fills m_SpecialScenario, which
            // _SPECIAL_SCENARIO exposes.
            LoadTableFromText(texts["SpecialScenarioStageTable"], m_SpecialScenario);
        }
        //BattleStageGorup
        if(texts.ContainsKey("BattleStageGroupTable"))
        {
            m_BattleStageGroupTable = new BattleStageGroupTableList();
            LoadTableFromText(texts["BattleStageGroupTable"], m_BattleStageGroupTable);
        }
        //SpecialScenarioGroup
        if(texts.ContainsKey("SpecialScenarioGroupTable"))
        {
            m_SpecialScenarioGroup = new SpecialScenarioGroupTableList();
            LoadTableFromText(texts["SpecialScenarioGroupTable"], m_SpecialScenarioGroup);
        }
        //LoginEvent
        if (texts.ContainsKey("LoginEventTable"))
        {
            m_LoginEvent = new LoginEventTableList();
            LoadTableFromText(texts["LoginEventTable"], m_LoginEvent);
        }
        //Dmg
        if (texts.ContainsKey("DamageTable"))
        {
            m_DamageTable = new DamageTableList();
            LoadTableFromText(texts["DamageTable"], m_DamageTable);
        }
        //ArenaReward
        if( texts.ContainsKey("ArenaRewardTable"))
        {
            m_ArenaRewardTable = new ArenaRewardTableList();
            LoadTableFromText(texts["ArenaRewardTable"], m_ArenaRewardTable);
        }
        //SoundManager
        if( texts.ContainsKey("SoundManagerTable"))
        {
            m_SoundManagerTable = new SoundManagerTableList();
            // This table backs _SOUND_MANAGER. Its text needs a data row that the table list
            // stores under the key "1", or that shortcut cannot return a row.
            LoadTableFromText(texts["SoundManagerTable"], m_SoundManagerTable);
        }
        //ScenarioTip
        if( texts.ContainsKey("ScenarioTipTable"))
        {
            m_ScenarioTip = new ScenarioTipTableList();
            LoadTableFromText(texts["ScenarioTipTable"], m_ScenarioTip);
        }
        //FAQ
        if( texts.ContainsKey("FAQTable"))
        {
            m_FAQTable = new FAQTableList();
            // Last block. Apart from the two wave groupings, no step in this method reads another
            // table, so the order of these blocks does not change the result.
            LoadTableFromText(texts["FAQTable"], m_FAQTable);
        }
    }
}
