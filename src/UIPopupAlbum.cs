/*
 * Shows a card album popup that sorts card table rows into seven tab lists and lays out the chosen
 * tab as a grid of album items, counting how many of those cards the player owns. The popup is
 * reached through the instance property, which finds one in the scene or instantiates its prefab.
 * Show builds the shared static tables once, activates the object and opens tab 6. Tab buttons
 * carry their index as data, so one handler picks the list. SetList rebuilds the scroll list from
 * scratch on every tab change.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPopupAlbum : MonoBehaviour
{
    private static UIPopupAlbum s_this = null;

    /// <summary>
    /// Static, so the tables are built once and shared by every instance of the popup, even one
    /// recreated from the prefab.
    /// </summary>
    private static bool m_InitTable = false;
    /// <summary>
    /// Index 0 holds album cards whose type isn't 1, plus type-1 cards of grade 0; the other
    /// indexes hold type-1 cards by grade.
    /// </summary>
    protected static List<CardTableRow>[] m_Table = new List<CardTableRow>[7];
    private List<UIAlbumItem> m_Pool = new List<UIAlbumItem>();

    /// <summary>
    /// Looks for an existing popup in the scene first and loads the prefab only when none is found;
    /// returns null if the prefab can't be loaded.
    /// </summary>
    public static UIPopupAlbum instance
    {
        get
        {
            if (null == s_this)
                s_this = FindObjectOfType(typeof(UIPopupAlbum)) as UIPopupAlbum;

            if (null == s_this)
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupAlbum");
                if (null == prefab)
                    return null;

                GameObject obj = Instantiate(prefab) as GameObject;
                s_this = obj.GetComponent<UIPopupAlbum>();
            }

            return s_this;
        }
    }

    public UIButton     btnReturn       = null;
    public GameObject   prefabAlbumItem = null;
    public GameObject   prefabContainer = null;
    public UIButton[]   btnTab          = null;
    public UIScrollList scrMain         = null;
    public UIDynamicText txtCount       = null;

    void InitTable()
    {
        if (m_InitTable)
            return;

        m_InitTable = true;

        // Create Table
        for (int i = 0; i < m_Table.Length; ++i)
            m_Table[i] = new List<CardTableRow>();

        // Set Table
        List<AlbumTableRow> all_table = new List<AlbumTableRow>(TableManager._ALBUM.m_Data.Values);
        for (int i = 0; i < all_table.Count; ++i)
        {
            CardTableRow card_table = TableManager._CARD.GetRow(all_table[i].m_CardIndex);
            // Album entries whose card index has no row in the card table are skipped.
            if (card_table == null)
                continue;

            if (card_table.m_Type == 1)
            {
                // Grade is the thousands part of the rarity: m_Rare 3500 gives grade 3. Grades of
                // 7 or more fit no list and are dropped.
                int grade = card_table.m_Rare / 1000;
                if (m_Table.Length > grade)
                    m_Table[grade].Add(card_table);
            }
            else
            {
                m_Table[0].Add(card_table);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        btnReturn.SetValueChangedDelegate(EventTabReturn);

        for(int i = 0; i < btnTab.Length; ++i)
        {
            btnTab[i].SetValueChangedDelegate(EventTabList);
            // This index is read back in EventTabList to choose m_Table[index], so button order
            // must match table order.
            btnTab[i].data = i;
        }
    }

    public void Show()
    {
        txtCount.Text = string.Empty;

        InitTable();
        gameObject.SetActive(true);
        EventTabList(6);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    void EventTabReturn(IUIObject obj)
    {
        M2Sound.PlayButtonFail();
        Hide();
    }

    void EventTabList(IUIObject obj)
    {
        // Casts the button's data back to the tab index stored in Start.
        EventTabList((int)(obj as IEZDragDrop).Data);
    }

    void EventTabList(int tab)
    {
        SetList(m_Table[tab]);

        for (int i = 0; i < btnTab.Length; ++i)
            btnTab[i].SetControlState(i == tab ? UIButton.CONTROL_STATE.DISABLED : UIButton.CONTROL_STATE.NORMAL);
    }

    void SetList(List<CardTableRow> list)
    {
        // Clearing first makes each tab switch replace the grid rather than add to it; all items
        // then go into one container.
        scrMain.ClearList(true);

        UIListItemContainer cont = scrMain.CreateItem(prefabContainer) as UIListItemContainer;
        cont.transform.localPosition = Vector3.zero;

        int count = 0;
        for (int i = 0; i < list.Count; ++i)
        {
            if (null == list[i])
                continue;

            GameObject obj = Instantiate(prefabAlbumItem) as GameObject;
            obj.transform.parent = cont.transform;
            // Eight columns 97 apart, centred on zero, with rows 134 apart going down: i = 9 is
            // column 1, row 1, so x = (1 - 3.5) * 97 = -242.5 and y = -134. The position uses the
            // list index, so a skipped null leaves a gap.
            obj.transform.localPosition = new Vector2((i % 8 - 3.5f) * 97, (i / 8) * -134);
            obj.transform.localRotation = Quaternion.identity;

            // A card counts as owned when its unique index is in the player's album list.
            bool tf = WebCardData._AlbumList.Contains(list[i].m_UniqueIndex);

            UIAlbumItem item = obj.GetComponent<UIAlbumItem>();
            item.SetData(list[i], tf);

            if (tf)
                ++count;

            m_Pool.Add(item);
        }

        cont.ScanChildren();
        scrMain.ScrollPosition = 0f;
        scrMain.UpdateCamera();

        // Integer percent rounded down: 3 owned of 10 gives 30. An empty list shows 0, which
        // avoids dividing by zero.
        int percent = list.Count == 0 ? 0 : count * 100 / list.Count;
        txtCount.Text = SB.Str(new object[] { count, "/", list.Count, "(", percent, "%)" });
    }
}
