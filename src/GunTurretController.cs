/*
 * Each frame turns the turret about z toward the Player-tagged object, but only within AngleRange
 * degrees either side of the rest angle read at start. Outside that cone, or with no player, it
 * eases back to rest at a per-frame fraction of deltaTime/TrackRate, so a smaller TrackRate turns
 * faster.
 */
using UnityEngine;

public class GunTurretController : MonoBehaviour {

    GameObject m_player_ship;
    float m_current_angle;
    float m_standard_angle;

    public float AngleRange;
    public float TrackRate;

    // Use this for initialization
    void Start () {
        m_player_ship = null;
        m_standard_angle = transform.rotation.eulerAngles.z;
        m_current_angle = m_standard_angle;
    }
	
	// Update is called once per frame
	void Update () {
        m_player_ship = GameObject.FindGameObjectWithTag("Player");
        float angle_desired = 0;
        if (m_player_ship != null) {
            Vector3 from_me = m_player_ship.transform.position - transform.position;
            float t = Mathf.Rad2Deg * Mathf.Atan2(from_me.y, from_me.x);
            // Signed shortest offset from rest, -180..180: a rest angle of 90 with the player at
            // 100 degrees gives 10.
            angle_desired = Mathf.DeltaAngle(m_standard_angle, t);
            if (Mathf.Abs(angle_desired) > AngleRange) {
                angle_desired = 0;
            }
        }
        m_current_angle = Mathf.LerpAngle(m_current_angle, m_standard_angle + angle_desired, Mathf.Clamp01(Time.deltaTime / TrackRate));
        transform.rotation = Quaternion.Euler(0, 0, m_current_angle);
	}
}
