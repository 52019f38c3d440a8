/*
 * Shows one pack button on the pack screen. Init sets its lock look, and the longer overload also
 * fills in the constellation, title, progress and medal. A click plays a sound and raises the
 * static onClickWidget with the clicked tk2dUIItem and the lock flag; PackageSceneHandler then
 * finds this widget through the item's parent.
 */
using UnityEngine;
using System;

public class PackageWidget : MonoBehaviour 
{
    public bool timeAttack;
    public Sprite[] sprites;
    public SpriteRenderer btnSprite;
    public SpriteRenderer sprMedal;
    public tk2dSlicedSprite sprCurtain;
    public tk2dTextMesh txtTitle;
    public tk2dTextMesh txtInfo;

    public SpriteRenderer constellationSpr;
    public GameObject imgStarObj;
    public static Action<tk2dUIItem, bool> onClickWidget;

    bool islock;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnClick(tk2dUIItem item)
    {
        Director.LoadWavFile("click");
        onClickWidget(item, islock);
    }

    public void Init(bool _islock)
    {
        this.islock = _islock;
        // sprites[1] is the locked face and sprites[0] the open one; the curtain is shown at scale
        // one and hidden at scale zero.
        btnSprite.sprite = islock ? sprites[1] : sprites[0];
        if (islock == true)
            sprCurtain.transform.localScale = Vector3.one;
        else
            sprCurtain.transform.localScale = Vector3.zero;
    }

    public void Init(int idx, string packName, string progress, bool clear, bool _islock)
    {
        this.constellationSpr.sprite = PackageSceneHandler.Instance.constellationSprs[idx];
        // Shows "Aries" where the pack list spells it "Aires".
        if (packName.Contains ("Aires")) {
            packName = packName.Replace ("Aires", "Aries");
        }
        this.txtTitle.text = packName;
        this.txtInfo.text = progress;

        this.sprMedal.enabled = clear;

        this.islock = _islock;
        btnSprite.sprite = islock ? sprites[1] : sprites[0];
        if (islock == true)
            sprCurtain.transform.localScale = Vector3.one;
        else
            sprCurtain.transform.localScale = Vector3.zero;
    }
}
