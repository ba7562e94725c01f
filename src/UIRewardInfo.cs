/*
 * Keeps a coin label and a card-count label up to date: coins are redrawn whenever the
 * coin-changed event fires while enabled, and the card count is checked every frame.
 */
using UnityEngine;

public class UIRewardInfo : MonoBehaviour
{
    public SpriteText txtCard = null;
    public SpriteText txtCoin = null;

    /// <summary>
    /// Starts at -1 so the first check always writes the label, even when the count is 0.
    /// </summary>
    private int m_nLastCardCount = -1;

    // Use this for initialization
    void Start()
    {
        SetCoin(0);
    }

    // Update is called once per frame
    void Update()
    {
        UpdateCard();
    }

    void OnEnable()
    {
        M2Web_User._EventChangedCoin += SetCoin;
    }

    void OnDisable()
    {
        M2Web_User._EventChangedCoin -= SetCoin;
    }

    void SetCoin(long coin)
    {
        if (!txtCoin)
            return;

        // The label reads GameManager._GetCoin; the coin argument is ignored.
        txtCoin.Text = GameManager._GetCoin.ToString("N0");
    }

    public void UpdateCard()
    {
        if (!txtCard)
            return;

        if (m_nLastCardCount != GameManager._GetCard.Count)
        {
            m_nLastCardCount = GameManager._GetCard.Count;
            txtCard.Text = "x" + m_nLastCardCount.ToString("N0");
        }
    }
}
