/*
 * Friend-ranking popup. Show sets its labels, shows the loading overlay and requests the friend
 * list; the success handler, attached only while the popup is enabled, sorts friends by arena
 * score, builds one row per friend with a rank number, starts an avatar download per row, scrolls
 * to the player's row and hides the overlay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIPopupRanking : MonoBehaviour {
    void Awake() 
    {
    }

    public UIButton btnClose;
    public GameObject prefabRankingItem;
    public UIDynamicText btnClose_text;
    public UIDynamicText txtRankingTitle;

    public UIScrollList scrRankList;
    void Start() {

        btnClose.SetValueChangedDelegate( EventClose );
    }

    void EventClose( IUIObject obj ) {

        gameObject.SetActive( false );
    }

    public void Show() {
        gameObject.SetActive( true );
        btnClose_text.Text = M2String.To("TXT_UI_BACK");
        txtRankingTitle.Text = M2String.To("TXT_UI_SHOW_RANKING");
		UIPopupLoading.instance.Show ( 30f );
        M2Web.SendData( new M2Web_Social.WebMobageFriendList(), true );
    }
    public void Hide() {
        gameObject.SetActive( false );
    }
    void OnEnable() {
       M2Web_Social.WebMobageFriendList._EventSuccess += WebMobageFriendListSuccess;
       // Stopping coroutines on enable and disable cancels avatar downloads left over from an
       // earlier opening.
       StopAllCoroutines();
    }
    void OnDisable() {
        M2Web_Social.WebMobageFriendList._EventSuccess -= WebMobageFriendListSuccess;
        StopAllCoroutines();
    }
    public class ScoreComparer : IComparer<M2Web_Social.CMobageFirendData>
    {
        public int Compare(M2Web_Social.CMobageFirendData a, M2Web_Social.CMobageFirendData b)
        {
            // b is compared to a so that higher scores sort first.
            return b._ArenaScore.CompareTo(a._ArenaScore);
        }
    }
    void WebMobageFriendListSuccess() {
        scrRankList.ClearList( true );

        int RankIndex = 0;
        // Equal scores share a rank and the next distinct score takes the next number: scores 900,
        // 900, 750 give ranks 1, 1, 2.
        long BeforeScore = -1;


        // 스코어로 재정렬
        M2Web_Social._MobageFriendList.Sort(new ScoreComparer());
		foreach( M2Web_Social.CMobageFirendData data in M2Web_Social._MobageFriendList ) {
			if(BeforeScore != data._ArenaScore)
                ++RankIndex;
            BeforeScore = data._ArenaScore;
            UIRankingItem item = scrRankList.CreateItem( prefabRankingItem ) as UIRankingItem;
			item.SetData( data, RankIndex );
            if (data._MemberNo == M2Web._MemberNo)
            {
                // The player's own row uses M2Web's profile image URL rather than the URL in the
                // friend data.
                StartCoroutine(LoadImage(M2Web._ProfileImageUrl, item.spKakaoIcon));
            }
            else 
            {
                StartCoroutine(LoadImage(data._ImgUrl, item.spKakaoIcon));
            }
		}

        Debug.Log("UNITY_EDITOR");

        // Stops at the first row matching the player's member number; rows without data are
        // skipped.
        for( int i = 0; i < scrRankList.Count; ++i ) {
            UIRankingItem item = (UIRankingItem)scrRankList.GetItem( i );
            if( item._Data == null )
                continue;
            if( item._Data._MemberNo == M2Web._MemberNo ) {
                scrRankList.ScrollToItem( i, 1f );
                break;
            }
        }
        if(scrRankList.slider)
            scrRankList.slider.Hide( scrRankList.UnviewableArea <= 0 );
		UIPopupLoading.instance.Hide ();
    }

    IEnumerator LoadImage(string path, SimpleSprite sp){
        using(WWW www = new WWW(path)){
            yield return www;
            if (www.error == null) {
                // LoadImageIntoTexture replaces the 64x64 size and contents with the downloaded
                // image, so the sprite takes the image's real pixel size; on a download error the
                // sprite is left unchanged.
                Texture2D texture = new Texture2D(64, 64, TextureFormat.ARGB32, false);
                www.LoadImageIntoTexture(texture);
                
                sp.renderer.material.mainTexture = texture;
                sp.SetPixelDimensions(texture.width, texture.height);
                sp.SetMaterial(sp.renderer.material);
                sp.SetLowerLeftPixel(0, 0);
            }
        }
    }
}
