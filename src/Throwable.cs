/*
 * Computes an arc from a start point along a direction, stepping in physics time. Each step
 * reports the ground position and a height taken from a curve through processUpdateEvent.
 * finishedProcessEvent fires with the last position. The component does not move its own
 * transform; subscribers place things from the reported values.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Throwable : MonoBehaviour
{
    [SerializeField]
    protected float moveSpeed = 1f;
    [SerializeField]
    protected float arcHeight = 1f;
    [SerializeField]
    protected AnimationCurve heightCurve;
    protected Vector3 dir;
    protected Vector3 targPos;
    protected Vector3 startPos;
    public event System.Action<Vector3, float> processUpdateEvent;
    public event System.Action<Vector3> finishedProcessEvent;
    public void init(Vector3 pos, Vector3 dir)
    {
        this.dir = dir;
        startPos = pos;
        // The target is computed from the transform's position, not from the pos argument.
        targPos = transform.position + dir;
        StartCoroutine(throwProcess());
    }
    protected virtual IEnumerator throwProcess()
    {
        float t = 0f;
        // Example: a direction of length 4 at speed 2 gives a two-second throw. A zero-length
        // direction gives a duration of 0, so the loop is skipped and the finish event reports the
        // start position.
        float duration = dir.magnitude / moveSpeed;
        Vector3 pos = startPos;
        while (t < duration)
        {
            float xy = Mathf.Clamp01(t / duration);
            // The curve is sampled at the throw's progress from 0 to 1 and scaled by arcHeight.
            float h = heightCurve.Evaluate(xy) * arcHeight;
            pos = startPos + dir * xy;
            if (processUpdateEvent != null) processUpdateEvent(pos, h);
            // The time advances by the fixed step, matching the wait for the next physics update
            // below.
            t += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        
        // pos holds the last step's position, where progress was still below 1, so it can fall
        // slightly short of startPos plus dir.
        if (finishedProcessEvent != null) finishedProcessEvent(pos);
    }
}
