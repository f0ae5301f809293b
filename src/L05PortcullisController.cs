/*
 * Runs a state machine for a gate at x=450 whose height is set in FixedUpdate. Raise from Idle
 * lifts it linearly from y=-1 to 99 over 12 seconds. Drop while raising starts a fall y = start -
 * 3t², stopping at -1, and after about a second at the bottom it goes Idle. Raise during a fall
 * switches to RaiseAfterDrop, which finishes the fall and the pause and then raises from the
 * bottom; Drop during that reverts to plain Dropping without restarting the fall. Every
 * LevelResetting call drops it, whatever the checkpoint.
 */
using UnityEngine;

public class L05PortcullisController : MonoBehaviour {
    enum State {
        Idle,
        Raising,
        Dropping,
        RaiseAfterDrop
    }

    State m_state;
    Rigidbody2D m_rb;
    float m_time;
    float m_period;
    float m_drop_start_pos;
    float m_drop_pos;
    public int CheckpointID;

    public void Reset(int checkpoint) {
        Drop();
    }

    void OnEnable() {
        GameFlowManager.Instance.LevelResetting += Reset;
    }

    void OnDisable() {
        GameFlowManager.Instance.LevelResetting -= Reset;
    }

    // Use this for initialization
    void Start () {
        m_rb = GetComponent<Rigidbody2D>();
        m_period = 12;
        m_state = State.Idle;
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        switch (m_state) {
            case State.Idle:
                break;
            case State.Dropping:
                m_time += Time.deltaTime;
                // 100 marks landing: once the fall clamps at -1, m_time jumps to 100 and the state
                // only changes after it passes 101, about one second later. Falling from 50, it
                // lands when 3t² exceeds 51, near t=4.1 s.
                if (m_time < 100) {
                    m_drop_pos = m_drop_start_pos - 3 * m_time * m_time;
                    if (m_drop_pos < -1) {
                        m_drop_pos = -1;
                        m_time = 100;
                    }
                    m_rb.MovePosition(new Vector2(450, m_drop_pos));
                } else if (m_time > 101) {
                    m_state = State.Idle;
                }
    		    break;
            case State.Raising:
                m_time = Mathf.Clamp01(m_time + Time.deltaTime / m_period);
                // Progress 0..1 maps to y -1..99, so raising always starts from the bottom and
                // holds at 99 once progress reaches 1.
                m_rb.MovePosition(new Vector2(450, 100 * m_time - 1));
                break;
            case State.RaiseAfterDrop:
                m_time += Time.deltaTime;
                if (m_time < 100) {
                    m_drop_pos = m_drop_start_pos - 3 * m_time * m_time;
                    if (m_drop_pos < -1) {
                        m_drop_pos = -1;
                        m_time = 100;
                    }
                    m_rb.MovePosition(new Vector2(450, m_drop_pos));
                } else if (m_time > 101) {
                    m_state = State.Raising;
                    m_time = 0;
                }
                break;
        }
	}
	
	public void Raise() {
        switch (m_state) {
            case State.Idle:
                m_state = State.Raising;
                m_time = 0;
                break;
            case State.Dropping:
                m_state = State.RaiseAfterDrop;
                break;
            case State.Raising:
                Debug.Log("Oh dear");
                break;
            case State.RaiseAfterDrop:
                Debug.Log("Oh dear");
                break;
        }
	}

    public void Drop() {
        switch (m_state) {
            case State.Idle:
                break;
            case State.Dropping:
                break;
            case State.Raising:
                m_state = State.Dropping;
                m_time = 0;
                m_drop_start_pos = m_drop_pos = transform.position.y;
                break;
            case State.RaiseAfterDrop:
                m_state = State.Dropping;
                break;
        }
    }
}
