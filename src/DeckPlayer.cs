/*
 * BaseDeck for the player. It starts with a full soul and calls UpdateSoul every frame while play
 * is alive, passing true once the main hero is dead. It reports each card use to GameManager.
 */
using UnityEngine;

public class DeckPlayer : BaseDeck
{   

    private void Awake()
    {

    }
    
    protected override void OnInitialize()
    {
        _Soul = _MaxSoul;                                      
        base.OnInitialize();
    }


	// Update is called once per frame
	private void Update () 
	{
		if( !GameManager._IsPlayAlive ){ return; }
		if( (GameManager._MainHero != null ) && GameManager._MainHero._StateMachine.IsState(State_Dead._Name) )
		{
			UpdateSoul(true);
			return;
		}
		
		UpdateSoul(false);                
	}

    protected override void OnUseCard()
    {
        GameManager.IncreasCardUseCount();
    }	
}
