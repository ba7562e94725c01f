/*
 * Turns the movement and skill buttons into hero actions. Button callbacks wired in Awake clear a
 * one-entry queue and push the requested turn: left, right, stop or attack-move. Update retries
 * that request every frame until the matching Move method accepts it, then refreshes the button
 * states. Update also mirrors the skill cooldown onto the skill button. Start puts the hero into
 * battle idle, subscribes to its state changes and makes this transform the camera's follow
 * target. A Dead state resumes following and queues a stop.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroController : MonoBehaviour
{
	public UIControllButton		btnLeft;
	public UIControllButton		btnRight;
	public UIControllButton		btnStop;

	public UIControllButtonSkill btnSkill;

    MapSystem	m_MapSystem;
    public enum eTurn
    {
		STOP	= 0,
        LEFT	= 1,
        RIGHT	= 2,
		ATTACK	= 3,
    }

    eTurn m_eTurn;
    public eTurn buttonstate;
    List<eTurn> m_MoveQue = new List<eTurn>();
    public BaseAction _Act { get; protected set; }
    
    private void Awake()
    {
		if( base.gameObject == null || base.gameObject.activeSelf == false )
		{
			return;
		}

        _Act = GetComponent<BaseAction>();
        
        // For the left and right buttons, a press queues that direction and a release queues a
        // stop. Movement therefore lasts only while the button is held.
        btnLeft = DEFINE.Find<UIControllButtonLeft>();
        if (btnLeft != null)
        {
            btnLeft._EventButtonDown = EventLeft;
            btnLeft._EventButtonUp = EventButtonUp;
        }

        btnRight = DEFINE.Find<UIControllButtonRight>();
        if (btnRight != null)
        {
            btnRight._EventButtonDown = EventRight;
            btnRight._EventButtonUp = EventButtonUp;
        }

        btnSkill = DEFINE.Find<UIControllButtonSkill>();
		if( btnSkill != null )
		{
			// The skill and stop buttons react to value changes rather than press and release. The
			// stop button toggles attack-move; see EventMoveAttack.
			btnSkill.SetValueChangedDelegate(EventSkill);
		}

        btnStop = DEFINE.Find<UIControllButtonStop>();
        if (btnStop != null)
        {
            btnStop.SetValueChangedDelegate(EventMoveAttack);
        }
    }

	private void EventButtonUp()
	{
		EventStop(null);
	}

	private void Start()
	{
		_Act._StateMachine.ChangeState(State_Idle_Battle.New());
		// OnDisable removes this handler again.
		_Act._StateMachine._EventStateChanged = EventHeroStateChanged;

		if( _Act._Data._DataTable.m_Aura == "0" )
		{
			M2Effect.Play( "ef_hero_select_ring00", _Act );
		}


        m_MapSystem = DEFINE.Find<MapSystem>();
        if (m_MapSystem != null )
        {
            m_MapSystem.followTarget = transform;
        }

        // Faces the hero right even when it is not moving, because MoveStop sets the direction
        // before its _IsMove check.
        MoveStop();
	}
    
	private void OnDisable()
	{
		if( _Act != null && _Act._StateMachine != null )
		{
			_Act._StateMachine._EventStateChanged = null;
		}
	}

	/// <summary>
	/// Clear re-enables all three movement buttons. Dead goes through RevivalUnit, which resumes
	/// camera follow and queues a stop.
	/// </summary>
	private void EventHeroStateChanged(State<BaseAction> act)
    {
        if( act == null ) { return; }

        if( act.name == State_Clear._Name )
        {
			btnLeft.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btnRight.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btnStop.SetControlState(UIButton.CONTROL_STATE.NORMAL);
        }

        if( act.name == State_Dead._Name )
        {
            RevivalUnit();
        }
    }

	public void RevivalUnit()
	{
		if( m_MapSystem != null )
		{
			m_MapSystem.StartFollow();
		}		
		EventStop(null);
	}

    public void SetTurn(eTurn turn )
    {
        m_eTurn = turn;
    }

    private void Update()
    {
        UpdateMoveQue();
        UpdateSkill();
    }

    public void UpdateMoveQue()
    {
        // The queue never holds more than one entry because every event clears it first. A Move
        // method that returns false, because the hero is not ready or is already doing that turn,
        // leaves the entry in place to be retried next frame. For example, LEFT pressed while
        // IsReadyMove is false stays queued, and the left button shows disabled until the move
        // succeeds.
        if( m_MoveQue.Count == 0 ) { return; }

        eTurn t = m_MoveQue[0];
        switch (t)
        {
			case eTurn.STOP:	if( MoveStop()  == true ) { m_MoveQue.Clear(); } break;
			case eTurn.LEFT:	if( MoveLeft()	== true ) { m_MoveQue.Clear(); } break;				
			case eTurn.RIGHT:	if( MoveRight() == true ) { m_MoveQue.Clear(); } break;
			case eTurn.ATTACK:	if( MoveAttack()== true ) { m_MoveQue.Clear(); } break;
        }
        // Runs every frame while a request is pending, even when the move was refused.
        UpdateButtonState(t);
    }

    void UpdateSkill()
    {
        if( btnSkill == null ) { return; }
        // UpdateSkillButton uses btnSkill without a null check, so it depends on the early return
        // above.
        btnSkill.barCoolTime.Value = _Act.m_tmSkillCoolTime.ReverseElapsedNormal();
        UpdateSkillButton( _Act.IsReadySkill() );
    }

    /// <summary>
    /// Holds the last applied turn, not one still waiting in the queue.
    /// </summary>
    public eTurn _Turn { get { return m_eTurn; } }
    
    private bool MoveLeft()
    {
        if( !_Act.IsReadyMove() )
        {
            return false;
        }

        // A repeated request for the current direction is refused. It then stays queued until
        // another button event replaces it.
        if (_Act._IsMove && m_eTurn == eTurn.LEFT )
        {
            return false;
        }

        SetTurn( eTurn.LEFT );
        _Act._IsMove = true;

        _Act._Data._MoveDirection = Vector3.left;
        _Act._StateMachine.ChangeState(State_Move.New(true));
        _Act.RotateScale(Vector3.left);
        return true;
    }
    private bool MoveRight()
    {
        if (!_Act.IsReadyMove())
        {
            return false;
        }

        if (_Act._IsMove && m_eTurn == eTurn.RIGHT)
        {
            return false;
        }

        SetTurn(eTurn.RIGHT);
        _Act._IsMove = true;

        _Act._Data._MoveDirection = Vector3.right;
        _Act._StateMachine.ChangeState(State_Move.New(true));
        _Act.RotateScale(Vector3.right);
        return true;
    }

	public bool MoveStop()
	{
		// The direction and facing are reset before the _IsMove check, so even a refused stop
		// turns the hero right.
		_Act._Data._MoveDirection = Vector3.right;
		_Act.RotateScale(Vector3.right);		

		// While the hero is not moving, a queued STOP keeps returning false. It remains in the
		// queue and is replaced by the next button event.
		if( !_Act._IsMove )
		{
			return false;
		}

		_Act._IsMove = false;
		SetTurn( eTurn.STOP );

		// If the hero cannot move yet, the stop is still recorded and reported as done, but its
		// state is left unchanged.
		if( !_Act.IsReadyMove() )
		{
			return true;
		}

		// An attack in progress is not interrupted; otherwise the hero returns to battle idle.
		if( !_Act._StateMachine.IsState(State_Attack._Name) )
		{
			_Act._StateMachine.ChangeState(State_Idle_Battle.New());
		}
		

		return true;
	}

    public bool MoveAttack()
    {
        if (!_Act.IsReadyMove())
        {
            return false;
        }

        if (_Act._IsMove && m_eTurn == eTurn.ATTACK)
        {
            return false;
        }

        SetTurn(eTurn.ATTACK);
        _Act._IsMove = true;

		_Act._Data._MoveDirection = Vector3.right;
        _Act._StateMachine.ChangeState(State_Move.New( false ));
        _Act.RotateScale(Vector3.right);
        return true;
    }

    public void UseSkill()
    {
        if (!_Act.IsReadySkill()) { return; }
        _Act.UseSkill();
    }

    public void UpdateSkillButton( bool ready ) //스킬 버튼
    {
        // Switches only when the button's state number disagrees with readiness, so the frame and
        // particles are not toggled every frame.
        if (btnSkill._StateNum == 1 && ready == true)
        {
			btnSkill.SetControlState(UIButton.CONTROL_STATE.NORMAL);
			btnSkill.btnFrame.Hide(false);
            btnSkill.HideParticle( false );
        }
        else if (btnSkill._StateNum == 0 && ready == false)
        {
			btnSkill.SetControlState(UIButton.CONTROL_STATE.DISABLED);
			btnSkill.btnFrame.Hide(true);
            btnSkill.HideParticle( true );
        }
    }

    /// <summary>
    /// The button for the active turn is disabled and the other two are enabled; STOP enables all
    /// three.
    /// </summary>
    public void UpdateButtonState(eTurn turn)
    {
        buttonstate = turn;
        switch (turn)
        {
			case eTurn.STOP: 
				btnLeft.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				btnRight.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				btnStop.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				break;

			case eTurn.LEFT:
				btnLeft.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				btnRight.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				btnStop.SetControlState(UIButton.CONTROL_STATE.NORMAL);				
				break;

			case eTurn.RIGHT:				
				btnLeft.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				btnRight.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				btnStop.SetControlState(UIButton.CONTROL_STATE.NORMAL);				
				break;

			case eTurn.ATTACK:
				btnLeft.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				btnRight.SetControlState(UIButton.CONTROL_STATE.NORMAL);
				btnStop.SetControlState(UIButton.CONTROL_STATE.DISABLED);
				break;
        }
    }

	/// <summary>
	/// 스킬 발동
	/// </summary>
	/// <param name="obj">Obj.</param>
    private void EventSkill(IUIObject obj)
    {
		// Skill readiness is checked here and again inside UseSkill.
		if( !GameManager._IsPlayAlive )	{ return; }
        if (!_Act.IsReadySkill()) { return; }        
        UseSkill();
    }
    
	/// <summary>
	/// 멈춤
	/// </summary>
	/// <param name="obj">Obj.</param>
	public void EventStop(IUIObject obj)
    {
        if( m_MapSystem != null )
        {
            m_MapSystem.StartFollow();
        }
        
        // Unlike the other events, this one has no play-alive check. A release therefore always
        // replaces any pending request, even after play ends.
        m_MoveQue.Clear();
        m_MoveQue.Add(eTurn.STOP);
    }

	/// <summary>
	/// 왼쪽으로 이동
	/// </summary>
	/// <param name="obj">Obj.</param>
	public void EventLeft(IUIObject obj)
    {
		if( !GameManager._IsPlayAlive )	{ return; }

        if( m_MapSystem != null )
        {
            m_MapSystem.StartFollow();
        }

        m_MoveQue.Clear();
		m_MoveQue.Add(eTurn.LEFT);
    }

	/// <summary>
	/// 오른쪽으로 이동
	/// </summary>
	/// <param name="obj">Obj.</param>
	public void EventRight(IUIObject obj)
    {
		if( !GameManager._IsPlayAlive )	{ return; }

        if( m_MapSystem != null )
        {
            m_MapSystem.StartFollow();
        }
        
        m_MoveQue.Clear();
		m_MoveQue.Add(eTurn.RIGHT);
    }

	/// <summary>
	/// 공격
	/// </summary>
	/// <param name="obj">Obj.</param>
	public void EventMoveAttack(IUIObject obj)
    {
		if( !GameManager._IsPlayAlive )	{ return; }

        if( m_MapSystem != null )
        {
            m_MapSystem.StartFollow();
        }
        
		// The stop button toggles. Pressing it while attack-moving queues STOP; pressing it in any
		// other turn queues ATTACK.
		if( m_eTurn == eTurn.ATTACK)
        {
            m_MoveQue.Clear();
            m_MoveQue.Add(eTurn.STOP);
        }
        else
        {
            m_MoveQue.Clear();
			m_MoveQue.Add(eTurn.ATTACK);
        }
    }
}
