// Stand-in for the sprite GUI kit (EZ GUI / SpriteManager 2): the scroll list and its item container; the
// list holds its items in order (its scene items first, as the kit takes them at Start), keeps a 0..1 scroll position
// and lays the items out top to bottom, itemSpacing apart, the item scrolled to at its origin. No rendering.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
	protected virtual void Awake() { }
	public virtual void Start() { }
	public virtual void OnEnable() { }
	public virtual void OnDisable() { }
	public void ScanChildren() { }
}

public class UIScrollList : MonoBehaviour
{
	public enum ALIGNMENT { LEFT_TOP }
	public ALIGNMENT alignment;
	public GameObject[] sceneItems = new GameObject[0];
	public UISlider slider;
	public Vector2 viewableArea;
	public float itemSpacing;
	public bool touchScroll = true;
	readonly List<IUIListObject> m_Items = new List<IUIListObject>();
	float m_Pos;

	public int Count { get { return m_Items.Count; } }
	public float ScrollPosition { get { return m_Pos; } set { m_Pos = Mathf.Clamp01(value); RepositionItems(); } }
	// Length of the (vertical) content beyond the viewable area: item heights where an item is a sprite, plus spacing.
	public float UnviewableArea {
		get {
			float len = itemSpacing * Mathf.Max(0, Count - 1);
			foreach (IUIListObject it in m_Items) {
				SpriteRoot s = it.gameObject.GetComponent<SpriteRoot>();
				if (s != null) len += s.height;
			}
			return Mathf.Max(0f, len - viewableArea.y);
		}
	}

	void Start()
	{
		foreach (GameObject g in sceneItems)
			if (g != null && g.GetComponent(typeof(IUIListObject)) is IUIListObject item) AddItem(item);
	}

	public IUIListObject CreateItem(GameObject prefab) { return CreateItem(prefab, Count); }
	public IUIListObject CreateItem(GameObject prefab, int position)
	{
		if (prefab == null) return null;
		GameObject go = (GameObject)Object.Instantiate(prefab);
		IUIListObject item = go.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if (item == null) { Object.Destroy(go); return null; }
		Insert(item, position);
		return item;
	}
	public void AddItem(IUIListObject item) { Insert(item, Count); }
	void Insert(IUIListObject item, int position)
	{
		item.transform.parent = transform;
		m_Items.Insert(position < 0 || position > Count ? Count : position, item);
	}
	public IUIListObject GetItem(int index) { return index >= 0 && index < Count ? m_Items[index] : null; }
	public void RemoveItem(int index, bool destroy)
	{
		if (index < 0 || index >= Count) return;
		IUIListObject item = m_Items[index];
		m_Items.RemoveAt(index);
		if (destroy && item.gameObject != null) Object.Destroy(item.gameObject);
	}
	public void RemoveItem(IUIListObject item, bool destroy) { RemoveItem(m_Items.IndexOf(item), destroy); }
	public void ClearList(bool destroy) { while (Count > 0) RemoveItem(Count - 1, destroy); }
	public void ScrollToItem(int index, float scrollTime) { ScrollPosition = Count > 1 ? index / (float)(Count - 1) : 0f; }
	public void UpdateCamera() { }
	public void RepositionItems()
	{
		for (int i = 0; i < Count; i++) m_Items[i].transform.localPosition = new Vector3(0f, (m_Pos * (Count - 1) - i) * itemSpacing, 0f);
	}
	public void PointerReleased() { }
}
