/*
 * Flies the player ship. Update reads the thrust axis, drives engine particles and volume, and
 * raycasts behind the ship to boost thrust and kick up dust near walls. FixedUpdate applies
 * gravity-generator pulls, thrust, speed-dependent drag and steering torque. Any collision runs
 * OnLevelCollision, and the first one while controlled starts a death sequence. That sequence
 * slows time, shakes the screen and destroys the ship after two seconds.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour 
{
	public float RotationResponsiveness;
    public float RotationRate;
    public float Thrust;
    public float DragFactor;
    public ParticleSystem RaycastParticles;
    public ParticleSystem LevelImpactParticles;

    bool m_is_controlled;
    Vector2 m_thrust;
    Rigidbody2D m_rigidbody;
    ParticleSystem m_engine_particles;
    AudioSource[] m_audio_sources;
    float m_crash_cooldown;
    Vector2 m_last_velocity;
    GameObject m_player_dust_kickup;
    ParticleSystem m_player_dust_kickup_particles;

    //  Input abstraction
    float m_thrust_amt;
    /// <summary>
    /// Thrust multiplier. Each Update resets it to 1, and the wall raycast raises it toward 2.
    /// FixedUpdate uses whatever value the last Update left.
    /// </summary>
    float m_wall_factor = 1.0f;

    /// <summary>
    /// Fixed eight-slot table of gravity generators currently acting on the ship; null slots are
    /// empty.
    /// </summary>
    GravGenForceController[] m_attractors;

    // Use this for initialization
    void Start()
    {
        m_cast_layer = LayerMask.GetMask("LevelGeometry", "DynamicLevelGeometry");
        m_attractors = new GravGenForceController[8];

        m_player_dust_kickup = GameObject.Instantiate(GameObject.Find("PrefabRepo").transform.FindChild("PlayerDustKickupParticles").gameObject);
        m_player_dust_kickup.SetActive(true);
        m_player_dust_kickup_particles = m_player_dust_kickup.GetComponent<ParticleSystem>();

        m_is_controlled = true;
        m_rigidbody = GetComponent<Rigidbody2D>();
        m_thrust = Thrust * Vector2.right;
        m_engine_particles = transform.GetChild(0).GetComponent<ParticleSystem>();
        m_audio_sources = GetComponents<AudioSource>();
        GameFlowManager.Instance.OnPlayerStart();
        TargetDrag = false;
        HasCollided = false;
        m_crash_cooldown = 0.0f;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_is_controlled)
        {
            return;
        }
        
        //  Acquire and store inputs
        m_thrust_amt = Input.GetAxis("Fire1");

        //  thrust
        ParticleSystem.EmissionModule emmod = m_engine_particles.emission;
        emmod.rate = new ParticleSystem.MinMaxCurve { constantMax = 150.0f * m_thrust_amt, constantMin = 150.0f * m_thrust_amt };

        float wall_cast_distance = 30.0f;
        m_wall_factor = 1.0f;
        Vector2 pointing_direction = DirectionVector2(Mathf.Deg2Rad * m_rigidbody.rotation);
        if (m_thrust_amt > 0.0f)
        {
            RaycastHit2D hit = Physics2D.Raycast(m_rigidbody.position, -pointing_direction, wall_cast_distance, m_cast_layer);
            if (hit.collider != null)
            {
                // Worked example: a wall 6 units behind gives close_to_wall = 1 - 6/30 = 0.8.
                // Thrust is then scaled by 1.8, dust alpha is sqrt(0.8) ≈ 0.89, and 0.64 × 150 =
                // 96 particles are emitted this frame.
                float close_to_wall = Mathf.Clamp01(1.0f - hit.distance / wall_cast_distance);
                m_wall_factor = 1.0f + close_to_wall;
                m_player_dust_kickup.transform.position = hit.point;
                m_player_dust_kickup_particles.startColor = new Color(0.0f, 0.0f, 0.0f, Mathf.Sqrt(close_to_wall));
                m_player_dust_kickup_particles.Emit((int)(Mathf.Pow( close_to_wall, 2) * 150.0f));
            }

            // Engine volume follows the same factor, from 0.5 in open space up to 1.0 against a
            // wall.
            m_audio_sources[0].volume = 0.5f * m_wall_factor;
        }
        else
        {
            m_audio_sources[0].volume = 0.0f;
        }
    }

    void FixedUpdate()
    {
        // Velocity is stored at the start of each physics step, so collision handling can read the
        // speed from before the contact was resolved.
        m_last_velocity = m_rigidbody.velocity;
        // The cooldown counts down every physics step and can go negative; OnLevelCollision only
        // checks that it is at or below zero.
        m_crash_cooldown -= Time.deltaTime;

        for (int a = 0; a < m_attractors.Length; ++a)
        {
            GravGenForceController gg = m_attractors[a];
            if (gg == null)
            {
                continue;
            }
            Vector2 direction = (gg.Position - new Vector2(transform.position.x, transform.position.y));
            // Generators closer than about 44.7 units (squared distance under 2000) pull 2.5 times
            // harder; otherwise the pull does not fall off with distance.
            float distance_scale = (direction.sqrMagnitude < 2000.0f) ? 2.5f : 1.0f;
            direction.Normalize();
            m_rigidbody.AddForce(distance_scale * gg.Strength * direction);
        }

        // Gravity still acts after control is lost, so a dying ship keeps drifting toward
        // generators.
        if (!m_is_controlled)
        {
            return;
        }

        Vector2 pointing_direction = DirectionVector2(Mathf.Deg2Rad * m_rigidbody.rotation);
        //  forward thrust
        m_rigidbody.AddRelativeForce(m_wall_factor * m_thrust_amt * m_thrust);

        //  drag
        float drag_factor = 1.0f + 2.0f * Mathf.Clamp01(-Vector2.Dot(m_rigidbody.velocity.normalized, pointing_direction));
        // Drag grows with speed squared and is up to three times stronger when the ship moves
        // backwards. Moving straight back gives a dot product of -1 and a factor of 1 + 2 = 3;
        // moving forward or sideways gives 1.
        m_rigidbody.AddForce(-drag_factor*DragFactor * m_rigidbody.velocity.magnitude * m_rigidbody.velocity);

        //  Targetted drag
        if (TargetDrag)
        {
            m_rigidbody.AddForce(-1.0f * m_rigidbody.velocity);
        }

        //  Rotate towards target rotation
        float target_angular_velocity = -RotationRate * Input.GetAxis("Horizontal");
        // Steering works as a proportional controller. Torque scales with the gap between the
        // requested spin and the current spin, so the ship settles at -RotationRate × axis.
        float dw = target_angular_velocity - m_rigidbody.angularVelocity;
        m_rigidbody.AddTorque(RotationResponsiveness * dw);
    }

    static Vector2 DirectionVector2(float angle)
    {
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }
    
    void OnCollisionEnter2D(Collision2D collision)
    {
        OnLevelCollision(collision.contacts, LastVelocity.magnitude);
    }

    /// <summary>
    /// The crash sound is limited to once per 0.2 seconds. Impact particles spawn on every call,
    /// even after control is lost.
    /// </summary>
    public void OnLevelCollision(ContactPoint2D[] contacts, float intensity)
    {
        if (m_crash_cooldown <= 0.0f)
        {
            m_audio_sources[1].Play();
            m_crash_cooldown = 0.2f;
        }

        HasCollided = true;
        m_audio_sources[0].volume = 0.0f;

        //  calculate aggregate normal
        Vector2 aggr_normal = Vector2.zero;
        Vector2 aggr_point = Vector2.zero;
        foreach (ContactPoint2D cp in contacts)
        {
            aggr_normal += cp.normal;
            aggr_point += cp.point;
        }
        aggr_normal.Normalize();
        aggr_point /= contacts.Length;
        
        // The parallel vector is the averaged normal turned 90 degrees anticlockwise. The shake
        // pushes along the normal at full intensity and sideways along this vector at 5% of
        // intensity.
        Vector2 parallel = new Vector2(-aggr_normal.y, aggr_normal.x);
        float angle = Mathf.Rad2Deg*(Mathf.Atan2(aggr_normal.y, aggr_normal.x));

        Instantiate(LevelImpactParticles, aggr_point, Quaternion.AngleAxis(angle + 90.0f, Vector3.forward));
        // Only the first collision while controlled triggers death, because m_is_controlled is
        // cleared below; later contacts only add effects.
        if (!m_is_controlled)
        {
            return;
        }

        m_audio_sources[2].Play();
        GameFlowManager.Instance.LogPlayerDying();
        StartCoroutine("WaitAndDestroy");

        //  kill the particles
        ParticleSystem.EmissionModule emmod = m_engine_particles.emission;
        emmod.rate = new ParticleSystem.MinMaxCurve { constantMax = 0.0f, constantMin = 0.0f };
        ParticleSystem.EmissionModule raymod = RaycastParticles.emission;
        raymod.rate = new ParticleSystem.MinMaxCurve { constantMax = 0.0f, constantMin = 0.0f };
        m_is_controlled = false;

        //  apply time change
        GameObject time_ctrl = GameObject.Find("TimeControl");
        if (time_ctrl != null)
        {
            time_ctrl.GetComponent<TimeController>().ApplyDecayingChange(0.15f);
        }

        GameObject.Find("ScreenShakeControl").GetComponent<ScreenShakeController>().AddShake(0.5f, intensity * aggr_normal, 0.05f * intensity * parallel);
    }

    /// <summary>
    /// Hides engine emission and plays smoke. After two seconds it tells the flow manager the
    /// player died and destroys the ship.
    /// </summary>
    IEnumerator WaitAndDestroy()
    {
        ParticleSystem.EmissionModule engine_emis = m_engine_particles.emission;
        engine_emis.enabled = false;
        transform.FindChild("PlayerShipSmokeParticles").GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(2.0f);
        GameFlowManager.Instance.OnPlayerDied();
        Destroy(gameObject);
        yield return null;
    }

    public bool TargetDrag { get; set; }
    public bool HasCollided { get; set; }
    public Vector2 LastVelocity
    {
        get
        {
            return m_last_velocity;
        }
    }

    /// <summary>
    /// The raycast and dust particle objects are not children of the ship, so they are destroyed
    /// along with it here.
    /// </summary>
    void OnDestroy()
    {
        if (RaycastParticles != null)
        {
            Destroy(RaycastParticles.gameObject);
        }
        if (m_player_dust_kickup != null)
        {
            Destroy(m_player_dust_kickup);
        }
    }

    /// <summary>
    /// Fills the first empty slot. When all eight slots are taken, the generator is dropped and
    /// only a log line is written. Registering the same generator twice uses two slots and doubles
    /// its pull.
    /// </summary>
    public void ApplyGravGenForce(GravGenForceController gravgen)
    {
        for (int a = 0; a < m_attractors.Length; ++a)
        {
            if (m_attractors[a] == null)
            {
                m_attractors[a] = gravgen;
                return;
            }
        }
        Debug.Log("Out of space");
    }

    public void LeaveGravGenForce(GravGenForceController gravgen)
    {
        for (int a = 0; a < m_attractors.Length; ++a)
        {
            if (m_attractors[a] == gravgen)
            {
                m_attractors[a] = null;
                return;
            }
        }
        Debug.Log("Gravgen not found");
    }

    int m_cast_layer;
}
