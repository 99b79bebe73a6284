/*
 * Steps the attached ParticleSystem by unscaled frame time, restarting it on enable, so it runs
 * regardless of Time.timeScale.
 */
using UnityEngine;

public class ParticleSystemTimescalePlayer : MonoBehaviour
{
    ParticleSystem _ps;

    void Awake()
    {
        _ps = GetComponent<ParticleSystem>();
    }

    void OnEnable()
    {
        _ps.Simulate(Time.unscaledDeltaTime, true,true);
    }

    void Update()
    {
        _ps.Simulate(Time.unscaledDeltaTime, true, false);
    }
}
