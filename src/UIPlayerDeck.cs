/*
 * Builds the player's hand of cards whenever DeckPlayer raises _EventSetDeck with card indices.
 * Each event destroys the current holders and rebuilds one holder per index whose card and
 * resource rows exist, then lays the holders out in a row.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPlayerDeck : MonoBehaviour
{
	const int SORT_OFFSET = 10;
	DeckPlayer playerDeck;
	List<GameObject> m_ListHandPosition = new List<GameObject>();

	// Use this for initialization
	void Awake()
	{
		playerDeck = DEFINE.Find<DeckPlayer>();
		playerDeck._EventSetDeck += EventHandCard;
	}
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
	}
	void UpdateHand()
	{

	}
	void EventHandCard(int[] va)
	{
		if (va == null)
		{
			//자기편 초기화 되기전 먼저 0,0,0,0,0 표시 되는 것에대한 예외처리
			return;
		}

		GameObject[] list = m_ListHandPosition.ToArray();
		foreach (GameObject obj in list)
		{
			Destroy(obj.gameObject);
		}
		m_ListHandPosition.Clear();

		foreach (int e in va)
		{
			LibrayToHand(e);
		}
	}
	void LibrayToHand(int idx)
	{
		CardTableRow dd = TableManager._CARD.GetRow(idx);
		if (dd == null)
		{
			return;
		}
		ResourceTableRow rr = TableManager._RESOURCE.GetRow(dd.m_ResourceTable);
		if (rr == null)
		{
			return;
		}

		// Each card sits in an empty holder named by its unique index, and layout moves the holder
		// rather than the card instance.
		GameObject gg = new GameObject(dd.m_UniqueIndex.ToString());
		gg.transform.parent = transform;

		Object prefab = Resources.Load(rr.m_UIPath);
		if (null == prefab)
		{
			return;
		}
		GameObject inst = (GameObject)Instantiate(prefab);
		inst.transform.parent = gg.transform;
		UICardBase cs = inst.AddComponent<UICardBase>();

		//카드는 오브젝트가 사라지면 안되므로 여기서 데이터를 가지고 있음
		illustTableRow tableIllust = TableManager._ILLUST.GetRow(dd.m_illustTable);
		if (tableIllust != null)
		{
			ItemTableRow tableItem = ItemManager.GetEquipItem(true);
			cs.Initialize(playerDeck,tableIllust.m_Path, dd, tableItem.m_CardCoolTime);
		}


		m_ListHandPosition.Add(gg);

		SortHandList();
	}
	void SortHandList()
	{
		// Cards are spaced by card width plus SORT_OFFSET, and the row is shifted left by half its
		// length. With a card width of 100 and 4 cards, the holders sit at 0, 110, 220 and 330,
		// and the deck sits at x -315.
		float width = DEFINE.CARD_SIZE.x + SORT_OFFSET;
		transform.localPosition = new Vector2(-95f + m_ListHandPosition.Count * 0.5f * (-width), -320f);

		for (int i = 0; i < m_ListHandPosition.Count; i++)
		{
			m_ListHandPosition[i].transform.localPosition = new Vector3(i * width, 0);
		}
	}
	public void ReadyCoolTime()
	{
		// Reaches every active UICardBase in the scene, not only those under this deck.
		UICardBase[] cs = FindObjectsOfType(typeof(UICardBase)) as UICardBase[];
		foreach (UICardBase card in cs)
		{
			card.ReadyTime();
		}
	}
}
