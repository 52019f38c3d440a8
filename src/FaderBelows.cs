/*
 * Fades a set of target objects toward a target alpha at SPEED per second, and keeps each target
 * at or below the alpha it had when Awake recorded its colors. SetColorsAlphaTo starts a timed
 * fade and stores an optional callback that runs once on arrival, and SetColorsAlphaNow jumps
 * straight to a value. GetColor and SetColor read and write color through whichever supported tk2d
 * or Unity component the object has. The static onWork flag is shared by every instance.
 */
using UnityEngine;

public class FaderBelows : MonoBehaviour
{
    public const float SPEED = 2f;
    /// <summary>
    /// Every instance writes this shared flag in its Update, so it holds the state of whichever
    /// instance updated last in the frame.
    /// </summary>
    public static bool onWork = false;
    public GameObject[] targets;
    /// <summary>
    /// Stored in the same order as targets; each stored alpha is the cap for that target's faded
    /// alpha.
    /// </summary>
    public Color[] initColors;    
    bool init = false;

    float nowAlpha = 1;
    float targetAlpha = 1;
    public float lastAlpha = 1;
    bool below;
    System.Action action;

	// Use this for initialization
	void Start () {

	}

    void Awake()
    {
        // The init guard makes sure the original colors are captured only once.
        if (!init)
        {
            init = true;
            RememberColors();            
        }
    }


    public void RememberColors()
    {
        initColors = new Color[targets.Length];
        for (int i = 0; i < targets.Length; i++)
        {            
            initColors[i] = GetColor(targets[i]);
        }
    }
    

    /// <summary>
    /// The fade direction is set by comparing against the current alpha. For example, going from 1
    /// to 0.3 fades down and takes (1-0.3)/2 = 0.35 seconds; a newer call replaces any pending
    /// callback.
    /// </summary>
    public void SetColorsAlphaTo(float targetT, System.Action _action = null)
    {
        action = _action;
        lastAlpha = targetT;
        targetAlpha = targetT;
        if (nowAlpha > targetT)
        {
            below = true;
        }
        else
        {
            below = false;
        }
        // Update only works while the alpha differs, so a target already reached calls back here.
        if (nowAlpha == targetT && action != null)
        {
            action();
            action = null;
        }
    }

    /// <summary>
    /// Doesn't run or clear the pending callback, and because nowAlpha now equals the target,
    /// Update does not run it either.
    /// </summary>
    public void SetColorsAlphaNow(float targetT)
    {
        targetAlpha = targetT;
        nowAlpha = targetT;
        AllSetAlpha(nowAlpha);
    }
    // Update is called once per frame
    void Update() {

        if (nowAlpha != targetAlpha)
        {
            onWork = true;
            if (below)
            {
                nowAlpha -= Time.deltaTime * SPEED;
                // Alpha stays at 0 or above, and on reaching the target it snaps to the exact
                // value before the callback fires and is cleared.
                if (nowAlpha < 0) nowAlpha = 0;
                

                AllSetAlpha(nowAlpha);
                if (nowAlpha <= targetAlpha)
                {
                    nowAlpha = targetAlpha;
                    if (action != null)
                    {
                        action();
                        action = null;
                    }
                }
            }
            else
            {
                nowAlpha += Time.deltaTime * SPEED;
                // Alpha stays at 1 or below when fading up.
                if (nowAlpha > 1) nowAlpha = 1;
                
                AllSetAlpha(nowAlpha);
                if (nowAlpha >= targetAlpha)
                {
                    nowAlpha = targetAlpha;
                    if (action != null)
                    {
                        action();
                        action = null;
                    }
                }
            }
        }
        else
        {
            onWork = false;
        }
    }

    /// <summary>
    /// Each target gets Mathf.Min(t, original alpha); for example, a target that started at 0.5
    /// stays at 0.5 while t is 0.8, and fading in never makes it brighter than its original color.
    /// </summary>
    void AllSetAlpha(float t)
    {
        for (int i = 0; i < targets.Length; i++)
        {
            Color d = initColors[i];
            SetColor(targets[i], new Color(d.r, d.g, d.b, Mathf.Min(t, d.a)));
        }
    }


    /// <summary>
    /// Returns the color of the first supported component found in this order; a null target is
    /// logged, and either a null target or no supported component gives white.
    /// </summary>
    public Color GetColor(GameObject target)
    {
        if (target == null)
        {
            Debug.LogError("on target is null!" + gameObject.name);
            return Color.white;
        }
        tk2dTextMesh txt = target.GetComponent<tk2dTextMesh>();
        if (txt != null)
        {
            return txt.color;
        }

        tk2dSprite spr = target.GetComponent<tk2dSprite>();
        if (spr != null)
        {
            return spr.color;
        }
        tk2dSlicedSprite sli = target.GetComponent<tk2dSlicedSprite>();
        if (sli != null)
        {
            return sli.color;
        }


        TextMesh txtm = target.GetComponent<TextMesh>();
        if (txtm != null)
        {
            return txtm.color;
        }
        SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            return sr.color;
        }
        MeshRenderer mr = target.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            return mr.material.GetColor("_Color");
        }
        return Color.white;
    }

    /// <summary>
    /// Writes to the first supported component it finds, in an order of its own, and does nothing
    /// for a null target or one without a supported component.
    /// </summary>
    public void SetColor(GameObject target, Color c)
    {
        if (target == null)
        {
            return;
        }
        tk2dTextMesh txt = target.GetComponent<tk2dTextMesh>();
        if (txt != null)
        {
            txt.color = c;
            return;
        }

        TextMesh txtm = target.GetComponent<TextMesh>();
        if (txtm != null)
        {
            txtm.color = c;
            return;
        }
        SpriteRenderer sr = target.GetComponent<SpriteRenderer>();
        if (sr != null)
        {
            sr.color = c;
            return;
        }
        tk2dSprite spr = target.GetComponent<tk2dSprite>();
        if (spr != null)
        {
            spr.color = c;
            return;
        }
        tk2dSlicedSprite sli = target.GetComponent<tk2dSlicedSprite>();
        if (sli != null)
        {
            sli.color = c;
            return;
        }
        MeshRenderer mr = target.GetComponent<MeshRenderer>();
        if (mr != null)
        {
            mr.material.SetColor("_Color", c);
            return;
        }
    }
}
