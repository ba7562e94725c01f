/*
 * Spawns each credit row's text once its start time has passed since the previous spawn, runs time
 * tenfold while the mouse button is held, and moves to the town scene on a release after the last
 * row.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainLoopCredit : MonoBehaviour
{
	public GameObject objText;

	float m_fElapsed = 0;
	float fTimeScale = 1;
	List<CreditTableRow> m_list = new List<CreditTableRow>();

	void Start()
	{
		m_list = new List<CreditTableRow>(TableManager._CREDIT.m_Data.Values);
		m_fElapsed = 0;
	}

	/// <summary>
	/// Saves the scale here and restores it in OnDisable, so the speed-up does not outlive this
	/// object.
	/// </summary>
	void OnEnable()
	{
		fTimeScale = Time.timeScale;
	}

	void OnDisable()
	{
		Time.timeScale = fTimeScale;
	}

	void Update()
	{
		m_fElapsed += Time.deltaTime;

		if (m_list.Count > 0 && m_list[0].m_StartTime <= m_fElapsed)
		{
			var spawn = Instantiate(objText) as GameObject;
			UICreditText script = spawn.GetComponent<UICreditText>();
			script.Text = m_list[0].m_Text;
			script.Size = m_list[0].m_StringSize;

			m_list.RemoveAt(0);
			// Resetting here makes each m_StartTime a delay after the previous line, not an
			// absolute time.
			m_fElapsed = 0;
		}

		if (Input.GetMouseButton(0) && Time.timeScale != fTimeScale*10)
		{
			Time.timeScale = fTimeScale*10;
		}
		else if (Time.timeScale != fTimeScale)
		{
			Time.timeScale = fTimeScale;
		}

		if (m_list.Count == 0 && Input.GetMouseButtonUp(0))
		{
			SceneManager.ChangeScene(SCENE.eScene.TOWN);
		}
	}
}
