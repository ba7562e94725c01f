/*
 * Wheel-style picker for an item sort order kept in PlayerPrefs. The first Update labels every row
 * with TXT_SORT_ plus its index, lays the list out and scrolls to the saved choice; each later
 * frame saves the row lined up with targetPosition as the choice. A release near the press point
 * closes the picker, and Hide then passes the saved index to _EventValueChanged.
 */
using UnityEngine;
using LcUtil;

public class UIPopupSort : MonoBehaviour {
    static UIPopupSort s_this = null;

    public static UIPopupSort instance {
        get {
            if( null == s_this )
                s_this = FindObjectOfType( typeof(UIPopupSort) ) as UIPopupSort;
            if( null == s_this )
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupSort");
                if(null == prefab)
                    return null;

                GameObject go =       Instantiate(prefab) as GameObject;
                s_this = go.GetComponent<UIPopupSort>();
            }
            return s_this;
        }
    }

    public UIButton btnClose;
    public UIButton btnSelect;
    public UIScrollList scrList;

    void Awake() {
        transform.position = Vector3.zero;
    }

    void Start() {

    }

    /// <summary>
    /// Set by the first Update and never cleared, so labelling and the initial scroll run once per
    /// instance.
    /// </summary>
    bool m_bPositionUpdate = false;
    float m_fTouchTime = 0.0f;
    Vector3 m_vTouchPosition = Vector3.zero;
    public static int _SortIndex {
        get {
            // Defaults to 0 when nothing has been saved; the key is separate from the friend
            // sort's.
            return PlayerPrefs.GetInt( "SORT_ITEM_INDEX", 0 );
        }
        set {
            PlayerPrefs.SetInt( "SORT_ITEM_INDEX", value );
        }
    }
    public Transform targetPosition;
    public static System.Action<int> _EventValueChanged = null;

    public float pos;
    void Update() {
        if( !m_bPositionUpdate ) {
            m_bPositionUpdate = true;
            for(int i = 0; i < scrList.sceneItems.Length; ++i) {
                UIDynamicText[] texts = scrList.sceneItems[i].GetComponentsInChildren<UIDynamicText>( true );
                for(int j = 0; j < texts.Length; ++j)
                    texts[j].Text = M2String.To( "TXT_SORT_" + i.ToString() );
            }
            scrList.RepositionItems();
            scrList.UpdateCamera();
            scrList.ScrollToItem( _SortIndex, 0 );
        }
        else {
            for(int i = 0; i < scrList.sceneItems.Length; ++i) {
                // The last row no more than 10 units below the marker wins: marker y 0 and rows at
                // 40, 20, 0, -20 give distances -40, -20, 0, 20, so row 2 is chosen.
                float distance = targetPosition.position.y - scrList.sceneItems[i].transform.position.y;
                if( distance <= 10 && _SortIndex != i ) {
                    _SortIndex = i;
                }
            }
            if( Input.GetMouseButtonDown( 0 ) ) {
                m_vTouchPosition = LcTouch.GetMousePosition();
                m_fTouchTime = Time.realtimeSinceStartup;
            }
            if( Input.GetMouseButtonUp( 0 ) ) {
                Vector3 vCurPos = LcTouch.GetMousePosition();
                // A release under 10 units from the press counts as a tap and closes the picker,
                // however long it was held; a swipe, however quick, keeps it open.
                if( 10 > Vector2.Distance( m_vTouchPosition, vCurPos ) )
                    Hide();
            }
            pos = scrList.ScrollPosition;
        }
    }

    public void Show() {
        gameObject.SetActive( true );
    }

    void Hide() {
        // Listeners are called after deactivation and receive the index already saved.
        scrList.PointerReleased();
        gameObject.SetActive( false );
        if( _EventValueChanged != null )
            _EventValueChanged( _SortIndex );
    }
}
