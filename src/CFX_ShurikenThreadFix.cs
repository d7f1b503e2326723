/*
 * Each time the object is enabled, it stops and clears every particle system on it and its
 * children, then restarts them all one frame later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CFX_ShurikenThreadFix : MonoBehaviour
{
    private ParticleSystem[] systems;
    void OnEnable()
    {
        systems = GetComponentsInChildren<ParticleSystem>();
        foreach (var system in systems)
        {
            system.Stop(true);
            system.Clear(true);
        }

        StartCoroutine("WaitFrame");
    }
    IEnumerator WaitFrame()
    {
        // Yielding null resumes next frame, so Play runs only after the stop and clear.
        yield return null;
        foreach (var system in systems)
        {
            system.Play(true);
        }
    }
}
