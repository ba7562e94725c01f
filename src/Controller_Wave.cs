/*
 * Plays scheduled wave cards for the AI deck. SetWave loads a copy of one group's wave rows. Each
 * frame, Update adds the frame time to a running clock and plays every row whose delay has passed
 * through DeckAI at its summon position. Each played row is removed, so it fires only once.
 */
using UnityEngine;
using System.Collections.Generic;


public class Controller_Wave : MonoBehaviour {
    
#region Init
	DeckAI	aiDeck;
	/// <summary>
	/// Not reset by SetWave, so row delays count from when this component began updating, not from
	/// the SetWave call.
	/// </summary>
	protected float		m_fElapsedTime;
	private int m_WaveGroup;

	protected List<WaveTableRow>	m_Waves = new List<WaveTableRow>();
	private void Awake()
	{
		aiDeck = DEFINE.Find<DeckAI>();			
	}

	private void Start() 
	{
	}

	public void SetWave(int group)
	{
		m_WaveGroup = group;
		m_Waves.Clear();
		// m_Waves is replaced with a copy of the group's rows; an unknown group leaves it null, and
		// Update would then throw on FindAll.
		List<WaveTableRow> rows;
		TableManager._WAVE.TryGetValue(m_WaveGroup, out rows);
		m_Waves = rows != null ? new List<WaveTableRow>(rows) : null;
        
	}
	#endregion

#region Update
	private void Update()
	{
		m_fElapsedTime += Time.deltaTime;

		// Due rows are collected into a separate list first because removing from m_Waves while
		// enumerating it would break the loop. Example: rows with delays 2 and 5 at a clock of 3.1
		// play only the first row.
		List<WaveTableRow> works = m_Waves.FindAll(FindDelayTime);
		foreach( WaveTableRow work in works )
		{
			UseCard(work.m_CardID);
			m_Waves.Remove(work);
		}
	}
	
	public bool FindDelayTime(WaveTableRow a)
	{
		return a.m_DelayTime <= m_fElapsedTime;
		
	}
	
#endregion

#region Card
	protected void UseCard(int idx)
	{
		CardTableRow table = TableManager._CARD.GetRow(idx);				
		aiDeck.UseCard(table, new Vector3(aiDeck._SummonPosition, DEFINE.HEIGHT_CENTER, 0F));	
	}
#endregion
}
