/*
 * Moves the object in a straight line between two points over successive frames, then calls an
 * optional callback and destroys the object three seconds later.
 */
using UnityEngine;
using System.Collections;
using System;

public class ParticleControl : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(Vector3 from, Vector3 to,float coinSpeed,Action onDone=null)
    {
		StartCoroutine(CoThrow(from, to,coinSpeed,onDone));
    }
    IEnumerator CoThrow(Vector3 from, Vector3 to, float coinSpeed, Action onDone = null)
    {
        float tick = 0f;
        do
        {
            // coinSpeed is the fraction of the path covered per second, e.g. 2 arrives in about
            // half a second; Lerp clamps any overshoot past 1 to the end point.
            tick += Time.deltaTime * coinSpeed;
            this.transform.position = Vector3.Lerp(from, to, tick);
            yield return null;
        }
        while (tick < 1f);

        if (onDone != null)
            onDone();

        yield return new WaitForSeconds(3f);
        Destroy(this.gameObject);
        yield break;
    }
}
