/*
 * BaseDeck subclass that Controller_Wave plays cards through; it adds no behaviour.
 */
using UnityEngine;

public class DeckAI : BaseDeck
{
    private void Awake()
    {

    }

    protected override void OnInitialize()
     {
        base.OnInitialize();
     }
     
 	private void Update()
     {
     }

}
