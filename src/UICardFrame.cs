/*
 * Fills a card frame from a table row: rarity picks the frame state, element picks the icon state,
 * and name, cost and level are written as text. Attack and HP come from DataManager.Sum, and a
 * zero value blanks both the number and its label. SetColor tints the frame, element, name and
 * level, and SetEnable chooses white or gray through it.
 */
using UnityEngine;

[RequireComponent(typeof(UIStateToggleBtn))]
public class UICardFrame : MonoBehaviour
{
    public UIStateToggleBtn imgFrame;
    public UIStateToggleBtn imgElemental;

    public SpriteText txtAtk;
    public SpriteText txtAtk_;
    public SpriteText txtHp;
    public SpriteText txtHp_;
    public SpriteText txtSC;
    public SpriteText txtLv;
    public UIDynamicText txtName;
     
   
    public Vector2 DEFAULT_SIZE = new Vector2(200, 280);

    public void SetData(CardTableRow tb)
    {
        if (tb == null) return;

        // Rarity is read in thousands and capped at 6, e.g. 2500 gives state 2 and 9000 gives
        // state 6.
        int rare = Mathf.Min(tb.m_Rare / 1000, 6);
        imgFrame.SetToggleState(rare);
        // The element type's name is used as the toggle state name.
        imgElemental.SetToggleState(tb.m_ElementalType.ToString());
        txtName.Text = M2String.To(tb.m_Name);
        txtSC.Text = tb.m_SC.ToString();
        txtLv.Text = tb.m_Enchant.ToString();

        DataTableRow data = DataManager.Sum(tb);
        // With no summed data the name, cost and level are already set, but the attack and HP
        // texts keep whatever they showed before.
        if (data == null)
        {
            Debug.Log("Nothing data" + tb.m_UniqueIndex.ToString());
            return;
        }

        if (data.m_Power == 0)
        {
            txtAtk.Text = string.Empty;
            txtAtk_.Text = string.Empty;
        }
        else
        {
            txtAtk.Text = data.m_Power.ToString();
            txtAtk_.Text = "ATK";
        }

        if (data.m_MaxHP == 0)
        {
            txtHp.Text = string.Empty;
            txtHp_.Text = string.Empty;
        }
        else
        {
            txtHp.Text = data.m_MaxHP.ToString();
            txtHp_.Text = "HP";
        }
    }

    public void SetEnable(bool tf)
    {
        SetColor(tf ? Color.white : Color.gray);
    }

    public void Hide(bool tf)
    { gameObject.SetActive(!tf); }

    /// <summary>
    /// The attack, HP and cost texts are not tinted.
    /// </summary>
    public void SetColor(Color cr)
    {
        imgFrame.SetColor(cr);
        imgElemental.SetColor(cr);
        txtName.SetColor(cr);
        txtLv.SetColor(cr);
    }
}
