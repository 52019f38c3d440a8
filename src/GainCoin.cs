/*
 * Floats text up 0.5 units from its position plus an x offset while fading it from white to
 * transparent, then destroys it. Init starts the motion by setting tick to 1; tick then drops by
 * speed per second, so speed 2 takes 0.5 seconds. Nothing moves until Init is called.
 */
using UnityEngine;


public class GainCoin : MonoBehaviour {


    tk2dTextMesh txt;
    float speed;
    float tick = 0;
    Vector3 from;
    Vector3 to;
	// Use this for initialization
	void Start () {         
	}

    void Awake()
    {        
        txt = GetComponent<tk2dTextMesh>();
    }

    void Update()
    {
        if (tick > 0)
        {
            tick -= Time.deltaTime * speed;
            transform.position = Vector3.Lerp(from, to, 1 - tick);            
            txt.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), 1 - tick);
            if (tick < 0)
            {
                Destroy(gameObject);
            }
        }
    }

    public void Init(string text, float offsetx, float _speed)
    {
        from = transform.position + new Vector3(offsetx, 0, 0);
        to = transform.position + new Vector3(offsetx, 0.5f, 0);
        speed = _speed;
        txt.text = text;
        tick = 1;
    }
}
