/*
 * Holds parsed clear-reward rows in a dictionary keyed by each row's m_UniqueIndex. SetRow parses
 * one text line into a row and stores it unless that key is already present. GetRow looks rows up,
 * and CopyTable builds a new list from each row's Clone result.
 */
using System.Collections.Generic;

public class BattleStageGroupClearRewardTableList : BaseTableList
{
    public Dictionary<int, BattleStageGroupClearRewardTableRow> m_Data = null;

    public BattleStageGroupClearRewardTableList () {
        m_Data = new Dictionary<int, BattleStageGroupClearRewardTableRow>();
    }

    public override void SetRow (string line) {
        BattleStageGroupClearRewardTableRow t = new BattleStageGroupClearRewardTableRow();
        t.DoField( line );

        // The first row seen for a key wins; a later line with the same index is parsed and then
        // dropped without error.
        if (m_Data.ContainsKey(t.m_UniqueIndex)) {
            return;
        }

        m_Data.Add( t.m_UniqueIndex, t );
    }

    public BattleStageGroupClearRewardTableRow GetRow (int index) {
        if (m_Data.ContainsKey(index)) {
            return m_Data[index];
        }

        return null;
    }

    public BattleStageGroupClearRewardTableList CopyTable () {

        BattleStageGroupClearRewardTableList newList = new BattleStageGroupClearRewardTableList();

        foreach (KeyValuePair<int, BattleStageGroupClearRewardTableRow> pair in m_Data) {
            BattleStageGroupClearRewardTableRow row = (BattleStageGroupClearRewardTableRow)pair.Value.Clone();
            newList.m_Data.Add( row.m_UniqueIndex, row );
        }

        return newList;
    }
}
