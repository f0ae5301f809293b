/*
 * Eases an orthographic camera each frame toward a target. That target is the live player pushed
 * ahead along its velocity or, when no player exists, the spawn for the active checkpoint.
 * SetExpandRegion sets a zoom factor and a weighted centre that SmoothDamp eases toward. Quick
 * briefly speeds up all easing, SetPaused freezes updates, and screen shake is added on top.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerFollowingCameraController : MonoBehaviour 
{
    public float Stiffness;

    Vector3 m_z;
    Camera m_cam;
    float m_quicken;
    bool m_gameplay_is_paused;
    /// <summary>
    /// Sorted by CheckpointID in Start and indexed directly by the active checkpoint ID, so the IDs
    /// must run 0, 1, 2 and so on without gaps.
    /// </summary>
    List<PlayerSpawnController> m_spawns = new List<PlayerSpawnController>();

    float m_default_size;
    float m_expand_target;
    float m_expand;
    float m_expand_velocity;
    Vector2 m_expand_centre;
    float m_expand_centre_weight;
    float m_expand_centre_weight_target;
    float m_expand_centre_weight_velocity;
    float m_expansion_delay;
    Vector2 m_primary_target;

    // Use this for initialization
    void Start () 
    {
        m_gameplay_is_paused = false;
        m_expand_target = 1.0f;
        m_expand = 1.0f;
        m_expand_velocity = 0.0f;
        m_expand_centre_weight_target = 0.0f;
        m_expand_centre_weight = 0.0f;
        m_expand_centre_weight_velocity = 0.0f;
        m_z = new Vector3(0.0f, 0.0f, -10.0f);
        m_cam = GetComponent<Camera>();
        m_default_size = m_cam.orthographicSize;

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            transform.position = player.transform.position + m_z;
        }
        else
        {
            transform.position = GameObject.Find("PlayerSpawn").transform.position + m_z;
        }
        m_quicken = 1.0f;
        m_expansion_delay = 1.0f;

        m_spawns.AddRange(FindObjectsOfType<PlayerSpawnController>());
        m_spawns.Sort((a, b) => { return a.CheckpointID.CompareTo(b.CheckpointID); });
    }
	

	// Update is called once per frame
	void Update () 
    {
        if (m_gameplay_is_paused)
        {
            return;
        }

        // The easing time is divided by quicken squared, so right after Quick (3.0) a 1 second
        // delay becomes about 0.11 seconds.
        m_expand = Mathf.SmoothDamp(m_expand, m_expand_target, ref m_expand_velocity, m_expansion_delay/(m_quicken*m_quicken));
        m_expand_centre_weight = Mathf.SmoothDamp(m_expand_centre_weight, m_expand_centre_weight_target, ref m_expand_centre_weight_velocity, m_expansion_delay / (m_quicken * m_quicken));

        GameObject player = GameObject.FindGameObjectWithTag("Player");
        float expanded_size = m_expand * m_default_size;

        if (player != null)
        {
            //  Follow player
            Vector2 vel = player.GetComponent<Rigidbody2D>().velocity;
            // Vertical velocity counts at 75% for both look-ahead and zoom.
            vel.Scale(new Vector3(1.0f, 0.75f, 1.0f));
            Vector2 pos = player.transform.position;
            // Look-ahead is 0.007 × speed², capped at 500, so at speed 100 the target sits 70
            // units ahead. Zoom grows by 0.005 × speed², which is 50 units at that speed, before
            // the 300 size cap.
            m_primary_target = pos + Mathf.Min(0.007f * vel.sqrMagnitude, 500.0f) * vel.normalized;
            expanded_size = m_expand * m_default_size + 0.005f * vel.sqrMagnitude;
        }
        else
        {
            //  Stop at spawn.
            PlayerSpawnController spawn = m_spawns[GameFlowManager.Instance.ActiveCheckpointID];
            m_primary_target = spawn.transform.position;
            expanded_size = m_expand * m_default_size;
        }

        //  Camera movement
        float frac = m_quicken * Stiffness*Time.deltaTime;
        // Weighted average of the primary target and the expand centre: weight 1 puts the target
        // halfway between them, and weight 0 ignores the centre.
        Vector2 target = (m_primary_target + m_expand_centre_weight *m_expand_centre) / (1.0f + m_expand_centre_weight);
        // Vector2.Lerp clamps the fraction to 1, so a large Stiffness or a long frame snaps the
        // camera straight to the target.
        target = Vector2.Lerp(transform.position, target, frac);
        
        //  Shake
        Vector2 shake = GameObject.Find("ScreenShakeControl").GetComponent<ScreenShakeController>().Current;
        target += 0.05f * shake;

        transform.position = target;
        transform.position += m_z;

        //  Camera size
        m_cam.orthographicSize = Mathf.Lerp(m_cam.orthographicSize, Mathf.Min(expanded_size, 300.0f), frac);

        //  Quicken update
        m_quicken = Mathf.Max(1.0f, m_quicken - Time.deltaTime);
    }

    public void Quick()
    {
        m_quicken = 3.0f;
    }

    public void SetPaused(bool paused)
    {
        m_gameplay_is_paused = paused;
    }

    public void SetExpandRegion(float expand_factor, Vector2 centre, float centre_weight, float delay)
    {
        m_expand_target = expand_factor;
        m_expand_centre = centre;
        m_expand_centre_weight_target = centre_weight;
        m_expansion_delay = delay;
    }
}
