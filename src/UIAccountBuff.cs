/*
 * Keeps two buff badges, one for experience and one for coin, in step with the account's shared
 * bless counter on every frame. Each badge appears once _RemainBless is positive and hides once it
 * drops to zero or below. While visible, each badge shows the time left until _BlessTime.
 */
using UnityEngine;
using System;

public class UIAccountBuff : MonoBehaviour
{
    public UIButton imgExp;
    public UIButton imgCoin;

    void Update()
    {
        UpdateExp();
        UpdateCoin();
    }

    void UpdateExp()
    {
        if (imgExp.gameObject.activeSelf)
        {
            // On the frame the badge hides, the time text below is still written.
            if (M2Web_User._RemainBless <= 0)
            {
                imgExp.gameObject.SetActive(false);
            }
            TimeSpan diff = M2Web_User._BlessTime - System.DateTime.Now;
            // Hours and minutes are joined without padding, so 1 hour 5 minutes left reads "1:5".
            imgExp.Text = diff.Hours + ":" + diff.Minutes;
        }
        else
        {
            if(M2Web_User._RemainBless > 0)
            {
                imgExp.gameObject.SetActive(true);
            }
        }
    }

    void UpdateCoin()
    {
        if (imgCoin.gameObject.activeSelf)
        {
            if (M2Web_User._RemainBless <= 0)
            {
                imgCoin.gameObject.SetActive(false);
            }
            TimeSpan diff = M2Web_User._BlessTime - System.DateTime.Now;
            imgCoin.Text = diff.Hours + ":" + diff.Minutes;
        }
        else
        {
            if (M2Web_User._RemainBless > 0)
            {
                imgCoin.gameObject.SetActive(true);
            }
        }
    }
}
