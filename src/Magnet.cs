/*
 * Pulls its object toward the first collider found on a layer. activateMagnet polls a circle
 * overlap once per physics step until something is found, then moves the object each frame for
 * attractDuration seconds. A cleared flag or a destroyed target ends the pull.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Magnet : MonoBehaviour
{
    [SerializeField]
    [Header("Search")]
    private LayerMask targetLayer;
    [SerializeField]
    private float radius = 1f;

    [Header("Attract")]
    [SerializeField]
    private float attractDuration = 1f;
    [SerializeField]
    private AnimationCurve attractCurve;

    private Transform target;
    private bool magnetining;

    private void Start()
    {
        magnetining = false;
    }

    public void activateMagnet()
    {
        magnetining = true;

        StartCoroutine(searchProcess());
    }

    public void deactivateMagnet()
    {
        magnetining = false;
    }

    private IEnumerator searchProcess()
    {
        target = null;

        while (target == null)
        {
            var overlap = Physics2D.OverlapCircle(transform.position, radius, targetLayer);
            if (overlap != null)
                target = overlap.transform;

            yield return new WaitForFixedUpdate();
        }

        StartCoroutine(magnetProcess());
    }

    private IEnumerator magnetProcess()
    {
        float t = 0;
        while (t < attractDuration && magnetining)
        {
            if (target == null)
            {
                deactivateMagnet();
                yield break;
            }

            // Maps elapsed time to 0..1 for the curve; halfway through a 1 s duration it is 0.5.
            float t01 = Mathf.Clamp01(t / attractDuration);

            var dir = target.position - transform.position;
            // Each frame moves a fraction of the remaining offset, so a curve value of 1 snaps
            // onto the target and 0.5 halves the gap.
            transform.position += dir * attractCurve.Evaluate(t01);

            t += Time.deltaTime;
            yield return null;
        }
    }
}
