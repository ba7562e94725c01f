using UnityEngine;
using System.Collections.Generic;

[RequireComponent (typeof (BoxCollider))]
public class MapSystem : MonoBehaviour {
#region Scroll
	private const float SCROLL_SPEED = 50f;
	private Camera		mainCamera;
  	private float		m_fFar;
   	private float  		m_fNear;
	public float		PlaneSizeW = 1920f;
	private Vector3		vPos = Vector3.zero;
	public float		m_fLimitMin = -500;
	public float		m_fLimitMax = 500;
	public bool			IsInputScorll = true;

	private GameObject[] m_Ground = new GameObject[2];

	[HideInInspector]
	public List<GameObject> _LeftGround = new List<GameObject>();
	[HideInInspector]
	public List<GameObject> _RightGround = new List<GameObject>();
#endregion

#region Follow
	public Transform	followTarget;
	private bool		m_bFollow;
	public bool			_IsFollow { get { return m_bFollow; } }
	private const float FOLLOW_SPEED = 30F;
	private const float FOLLOW_OFFSET = 180F;
#endregion
    
	private void Awake()
	{
		mainCamera	= Camera.main;
		// 부모를 카메라로 
		this.transform.parent	= mainCamera.transform;

		// 카메라 Z위치
		Vector3 pos = mainCamera.transform.position;
		pos.z	= 0;
		transform.position	= pos;

        m_fFar  = mainCamera.transform.localPosition.z - mainCamera.farClipPlane + 1;
        m_fNear = mainCamera.transform.localPosition.z - mainCamera.nearClipPlane - 1;

		for( int i = 0; i < m_Ground.Length; ++i )
		{
			m_Ground[i]				= (GameObject)Instantiate(objGround);
			m_Ground[i].transform.parent = this.transform;
		}
	}
    
	public GameObject objGround;

	void Start()
	{
		for( int i = 0; i < Movers.Length; ++i )
		{
			MapMover obj = Movers[i];
			if( obj == null ) continue;

			vPos = Vector3.zero;
			switch( obj._Type )
			{
			case MapMover.eType.FAR:	vPos.z = m_fFar + obj._Layer; break;
			case MapMover.eType.NEAR:	vPos.z = m_fNear - obj._Layer; break;
			}
			obj.transform.localPosition = vPos;			
			
		}

		UpdateNewBG();
	}

	void Update()
	{
	}

	private Vector3 m_vCamPos;
	protected int m_nCountLeft;
	protected int m_nCountRight;

	void LateUpdate()
	{
		UpdateInput();
		UpdateNewBG();

		UpdateGround();
	}

    private void UpdateNewBG()
	{
		for( int i = 0; i < Movers.Length; ++i )
		{
			MapMover obj = Movers[i];
			if( obj == null ) continue;

			vPos	= mainCamera.transform.position;
    
			// 텍스쳐 오프셋 구함.

			Vector2 off	= Vector2.zero;
			off		= obj.renderer.material.mainTextureOffset;
			off.x	+= (vPos.x - m_vCamPos.x) * Time.deltaTime* obj._Speed;

			if( off.x > 1 )
			{
				off.x = -1;
			}
			else if( off.x < -1 )
			{
				off.x = 1;
			}

			obj.renderer.material.mainTextureOffset = off;                        
 		}

		m_vCamPos = mainCamera.transform.position;
	}

	private void UpdateGround()
	{ 
		if( objGround )
		{
			int cnt = (int)(mainCamera.transform.position.x / PlaneSizeW );

			Vector3 pos = objGround.transform.position;
			pos.x = PlaneSizeW * cnt;
			objGround.transform.transform.position = pos;

			pos.x = PlaneSizeW * (cnt - 1);
			m_Ground[0].transform.position = pos;

			pos.x = PlaneSizeW * (cnt + 1 );
			m_Ground[1].transform.position = pos;
		}
	}

	public Vector2 GetMousePosition()
	{
		// 멀티 터치 대비. 조인트 없을때는 터치 갯수 1개 이상됨.
#if UNITY_EDITOR
		if( Input.touchCount == 0 )
		{
			return Input.mousePosition;
		}
#endif

		return Input.GetTouch(0).position;			
	}

	public MapMover[] Movers;

	private bool m_bButtonDown;
	private Vector3 m_vPickPosition;
	private int m_nLastTouchFingerID;

	private void UpdateInput()
	{
		if( !IsInputScorll )
		{
			return;
		}

		// 화면 터치.
		if( Input.GetMouseButtonDown(0) == true ) 
		{
			while(true)
			{

				// UI에서 Ray 케스팅할 경우 걍 나옴
				if( UIManager.instance.DidAnyPointerHitUI() )
				{
					break;
				}

				if( Input.touchCount <= 0 )
				{
					break;
				}

				Vector3 vMousePos = GetMousePosition();;

				Ray ray = mainCamera.ScreenPointToRay(vMousePos);
				RaycastHit hitInfo;

				if( !Physics.Raycast( ray, out hitInfo ) ) { break; }
				if( hitInfo.collider.name != name ) { break; }

				m_bButtonDown = true;
				m_bFollow = false;
				
				m_vPickPosition = vMousePos;
				break;
			}
		}

		// 버튼 떼어짐
		if( Input.GetMouseButtonUp(0) == true ) 
		{
			m_bButtonDown = false;
		}

		// 멀티 터치시 
		if( Input.touchCount != 1 )
		{
			m_bButtonDown = false;
		}

		if( m_bButtonDown == true )
		{
			// 스와이프
			Vector3 curMousePos			= GetMousePosition();
			Vector3 difMousePos			= m_vPickPosition - curMousePos;
			m_vPickPosition				= curMousePos;

			float scrollFactor			= difMousePos.x * Time.deltaTime * SCROLL_SPEED;
			
			ScrollCamera( scrollFactor );
		}
		UpdateFollow();
	}

	/// <summary>
	/// 카메라를 스크롤합니다.
	/// </summary>
	/// <param name="factor">Factor.</param>
	public void ScrollCamera( float factor )
	{
		if( factor == 0 ) return;

		float fMove = Camera.main.transform.localPosition.x - factor;
		if( fMove < m_fLimitMin )
		{
			factor = factor + fMove - m_fLimitMin;
		}

		if( fMove > m_fLimitMax )
		{
			factor = factor + fMove - m_fLimitMax;
		}

		Camera.main.transform.Translate( factor, 0, 0);
	}

    public void SetCameraPosition( float x)
    {
        float dx = Camera.main.transform.localPosition.x + FOLLOW_OFFSET - x;
        ScrollCamera(dx);
    }
    
	/// <summary>
	/// 따라가기 시작합니다.
	/// </summary>
	public void StartFollow()
	{
		if( null == followTarget ) return;

		m_bFollow = true;
	}

	/// <summary>
	/// 따라가기 멈춤
	/// </summary>
	public void StopFollow()
	{        
        m_bFollow = false;
	}

	private void UpdateFollow()
	{
		if( !m_bFollow ) return;
		if( null == followTarget ) return;
		
		float fd = 0f;
		fd = Mathf.Min(Camera.main.transform.localPosition.x + FOLLOW_OFFSET - followTarget.position.x, FOLLOW_SPEED);
		fd = Mathf.Max(fd, -FOLLOW_SPEED);
		
		ScrollCamera( fd );
	}

	/// <summary>
	/// 맵 스크롤 리미트.
	/// </summary>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	public void SetLimit( float min, float max )
	{
		m_fLimitMax = Mathf.Max( min, max );
		m_fLimitMin = Mathf.Min( min, max );
	}

}
