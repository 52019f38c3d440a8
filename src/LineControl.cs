using UnityEngine;

public class LineControl : MonoBehaviour
{
    LineRenderer lr;
    // Use this for initialization
    void Start()
    {

    }
    void Awake()
    {
        lr = GetComponent<LineRenderer>();
    }
    // Update is called once per frame
    void Update()
    {
        // Runs every frame and resets the scale to 1 x 1; reading material also gives this
        // renderer its own material instance.
        lr.material.SetTextureScale("_MainTex", new Vector2(1f, 1f));
    }
}
