/*
 * Wheel-style picker for the friend-list sort order, saved in PlayerPrefs under its own key. On
 * its first Update it labels each row with TXT_FRIEND_SORT_ plus the row index, lays the list out
 * and scrolls to the saved choice; on later frames the row aligned with targetPosition becomes the
 * saved choice. Releasing near where the press began closes it, and Hide hands the saved index to
 * _EventValueChanged.
 */
using UnityEngine;
using LcUtil;

public class UIPopupSortFriend : MonoBehaviour {
    static UIPopupSortFriend s_this = null;

    public static UIPopupSortFriend instance {
        get {
            if( null == s_this )
                s_this = FindObjectOfType( typeof(UIPopupSortFriend) ) as UIPopupSortFriend;
            if( null == s_this )
            {
                Object prefab = Resources.Load("Prefabs/UI/Popup/UIPopupSortFriend");
                if(null == prefab)
                    return null;

                GameObject go =       Instantiate(prefab) as GameObject;
                s_this = go.GetComponent<UIPopupSortFriend>();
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
    /// Guards the one-time setup in Update; it is never reset, so reopening does not relabel or
    /// rescroll.
    /// </summary>
    bool m_bPositionUpdate = false;
    float m_fTouchTime = 0.0f;
    Vector3 m_vTouchPosition = Vector3.zero;
    public static int _SortIndex {
        get {
            return PlayerPrefs.GetInt( "SORT_FRIEND_ITEM_INDEX", 0 );
        }
        set {
            PlayerPrefs.SetInt( "SORT_FRIEND_ITEM_INDEX", value );
        }
    }
    public Transform targetPosition;
    /// <summary>
    /// Static, so a listener stays attached across instances until it is removed.
    /// </summary>
    public static System.Action<int> _EventValueChanged = null;

    public float pos;

    void Update() {
        if( !m_bPositionUpdate ) {
            m_bPositionUpdate = true;
            for(int i = 0; i < scrList.sceneItems.Length; ++i) {
                UIDynamicText[] texts = scrList.sceneItems[i].GetComponentsInChildren<UIDynamicText>( true );
                for(int j = 0; j < texts.Length; ++j)
                    texts[j].Text = M2String.To( "TXT_FRIEND_SORT_" + i.ToString() );
            }
            scrList.RepositionItems();
            scrList.UpdateCamera();
            scrList.ScrollToItem( _SortIndex, 0 );
        }
        else {
            for(int i = 0; i < scrList.sceneItems.Length; ++i) {
                float distance = targetPosition.position.y - scrList.sceneItems[i].transform.position.y;
                // Every row up to 10 units below the marker qualifies and the last one checked
                // wins: with the marker at y 5 and rows at 25, 10, -10, rows 0 and 1 qualify and
                // row 1 is chosen.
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
                // A press with small movement (under 10 units), however long, is treated as a tap
                // that confirms and closes.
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
        // The pointer is released before deactivating, then listeners receive the saved index.
        scrList.PointerReleased();
        gameObject.SetActive( false );
        if( _EventValueChanged != null )
            _EventValueChanged( _SortIndex );
    }
}
