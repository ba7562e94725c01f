/*
 * Shows a visual effect by activating its objects and playing its legacy animation and particles.
 * It deactivates on the first frame in which the animation has ended, no particle is still
 * playing, or an optional lifetime has run out. Show without a lifetime stores NaN, which
 * UpdateTime treats as no limit. Hide and every end condition go through Stop.
 */
using UnityEngine;

public class EffectBase : MonoBehaviour
{
    private ParticleSystem [] m_Particles;
    private Transform[]       m_Objects;
    float m_fLifeTime;

    void Awake()
    {
        m_Particles = GetComponentsInChildren < ParticleSystem > ();
        // This includes the object's own transform, so Show reactivates the root along with every
        // child.
        m_Objects   = GetComponentsInChildren < Transform > ();
    }

    void Start ()
    {
	
	}

    void Update()
    {
        UpdateAnimation();
        UpdateParticle();
        UpdateTime();
    }

    public void SetPosition(Vector3 pos)
    {
        this.transform.localPosition = pos;
        this.transform.localScale    = Vector3.one;
    }

    public void Show ( Vector3 pos )
    {
        Show ( pos, float.NaN );
    }
    public void Show ( Vector3 pos, float lifeTime )
    {
        this.transform.localPosition    = pos;
        this.transform.localScale       = Vector3.one;
        m_fLifeTime                     = lifeTime;

        for ( int i = 0; i < m_Objects.Length; ++ i )
        {
            m_Objects [ i ].gameObject.SetActive ( true );
        }
        ShowAnimation ();
        ShowParticle ();
    }
    public void Hide ()
    {
        Stop();
    }

    private void ShowAnimation ()
    {
        if ( null == animation )
            return;
        animation.Play();
    }
    private void UpdateAnimation()
    {
        if ( null == animation )
            return;

        // This check runs before the particle check, so an ended animation stops the effect even
        // while particles still play.
        if ( animation.isPlaying )
            return;

        Stop();
    }

    private void ShowParticle()
    {
        if ( null == m_Particles || m_Particles.Length == 0 )
            return;
        for ( int i = 0; i < m_Particles.Length; ++ i )
        {
            m_Particles [ i ].Play();
        }
    }
    private void UpdateParticle()
    {
        if ( null == m_Particles || m_Particles.Length == 0 )
            return;
        for ( int i = 0; i < m_Particles.Length; ++ i )
        {
            // Any single particle still playing keeps the effect alive.
            if ( m_Particles [ i ].isPlaying )
                return;
        }
        Stop();
    }

    /// <summary>
    /// Stops and clears the particles so a later Show starts fresh, then deactivates the object,
    /// which also halts its Update.
    /// </summary>
    private void Stop()
    {
        if ( null != animation )
        {
            animation.Stop();
        }
        for ( int i = 0; i < m_Particles.Length; ++ i )
        {
            m_Particles [ i ].Stop();
            m_Particles [ i ].Clear();
        }
        gameObject.SetActive ( false );
    }

    private void UpdateTime()
    {
        if ( float.IsNaN ( m_fLifeTime ) )
            return;
        m_fLifeTime -= Time.deltaTime;
        if ( m_fLifeTime < 0 )
        {
            Stop();
        }
    }
}
