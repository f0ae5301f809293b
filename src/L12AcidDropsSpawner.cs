/*
 * Keeps a pool of acid drops under this object, cloned from the AcidDrop child of PrefabRepo, plus
 * one shared splash particle object. Each frame it releases drops at DropsPerSecondPerMetre times
 * the From–To length per second, at randomly chosen evenly spaced slots on that line. A spawn
 * reuses the first inactive pooled drop or grows the pool. Drops call SpawnSplash when they hit,
 * which moves the single splash object there and emits 10 particles. The drops then deactivate,
 * which returns them to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class L12AcidDropsSpawner : MonoBehaviour {

    GameObject m_drop_template;
    List<GameObject> m_drop_pool = new List<GameObject>();

    public float DropsPerSecondPerMetre;
    public Vector2 From;
    public Vector2 To;

    float m_time_per_drop;
    float m_time;
    int m_length_units;
    float m_length_per_unit;

    GameObject m_only_splash;
    ParticleSystem m_only_splash_particles;

    GameObject AddDropToPool() {
        GameObject instance = Instantiate(m_drop_template, transform.position, Quaternion.identity) as GameObject;
        instance.transform.SetParent(transform);
        instance.GetComponent<L12AcidDropController>().SplashCallback = SpawnSplash;
        m_drop_pool.Add(instance);
        return instance;
    }

    void SpawnDrop(Vector2 pos) {
        for (int i = 0; i < m_drop_pool.Count; i++) {
            if (!m_drop_pool[i].activeInHierarchy) {
                m_drop_pool[i].transform.position = pos;
                m_drop_pool[i].SetActive(true);
                m_drop_pool[i].GetComponent<L12AcidDropController>().Restart();
                return;
            }
        }
        GameObject drop = AddDropToPool();
        drop.transform.position = pos;
        drop.SetActive(true);
    }

    void SpawnSplash(Vector2 pos) {
        m_only_splash.transform.position = pos;
        m_only_splash_particles.Emit(10);
    }

    // Use this for initialization
    void Start () {
        m_drop_template = GameObject.Find("PrefabRepo").transform.FindChild("AcidDrop").gameObject;
        m_only_splash = Instantiate(GameObject.Find("PrefabRepo").transform.FindChild("AcidSplashParticles").gameObject);
        m_only_splash_particles = m_only_splash.GetComponent<ParticleSystem>();
        m_only_splash.SetActive(true);

        for (int i = 0; i < 200; i++) {
            AddDropToPool().SetActive(false);
        }

        float length = Vector2.Distance(From, To);
        float drops_per_second = DropsPerSecondPerMetre * length;
        m_time_per_drop = 1 / drops_per_second;

        // Slots are two units apart: a length of 9 gives 4.5, floored to 4 slots, so the lerp
        // fractions are 0, 0.25, 0.5 and 0.75, and To itself is never picked.
        length /= 2;
        m_length_units = Mathf.FloorToInt(length);
        m_length_per_unit = 1f / m_length_units;

        m_time = 0;
    }
	
	// Update is called once per frame
	void Update () {
        m_time += Time.deltaTime;
        // After a long frame this releases several drops at once and carries the leftover time to
        // the next frame.
        while (m_time > m_time_per_drop) {
            m_time -= m_time_per_drop;
            Vector2 pos = Vector2.Lerp(From, To, Random.Range(0, m_length_units) * m_length_per_unit);
            SpawnDrop(pos);
        }
    }

    void OnDrawGizmos() {
        Gizmos.color = Color.cyan;
        Gizmos.DrawLine(From, To);
    }
}
