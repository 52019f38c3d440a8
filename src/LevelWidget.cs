/*
 * Sets up one level slot. Init picks the star, backboard sprite, coin marker, lock mask and label
 * from the selected pack's saved records and PlayerPrefs progress, and a click raises the static
 * onClickWidget event with the slot and its open state.
 */
using UnityEngine;
using System;

public class LevelWidget : MonoBehaviour
{
    public GameObject imgStarObj;
    public GameObject coinObj;
    public static Action<LevelWidget, bool> onClickWidget;
    public tk2dTextMesh txtLevel;
    public GameObject maskLevelSlotObj;
    public GameObject xObj;

    public SpriteRenderer cons;
    public SpriteRenderer backBoardSpr;
    bool isOpen;
    public int Level;
    // Use this for initialization
    void Start()
    {

    }
    void Awake()
    {
    }
    // Update is called once per frame
    void Update()
    {

    }

    public void Init (int level, bool open)
    {
        // level is 1-based, so the record index is level - 1.
        if (DataContainer<Data.Root>.Data.packs[PackageSceneHandler.selectPackageIdx].levels[level - 1].record.perfect)
        {
            imgStarObj.SetActive(true);
        }
        else
        {
            imgStarObj.SetActive(false);
        }
        this.Level = level;
        this.isOpen = open;
        if (level >= 41)
        {
            xObj.SetActive(true);
        }
        else
        {
            xObj.SetActive(false);
        }


        int playCount = PlayerPrefs.GetInt("mostrun" + PackageSceneHandler.selectPackageIdx.ToString());

        // The slot right after the stored progress is the next one to play; with progress 3, level
        // 4 gets sprite[1].
        if (playCount + 1 == level)
        {
            backBoardSpr.sprite = LevelSceneHandler.Instance.sprite[1];
        }
        else
        {
            backBoardSpr.sprite = LevelSceneHandler.Instance.sprite[0];
        }

        // Every tenth level not yet passed shows the coin: with progress 9, level 10 shows it, and
        // with progress 10 it is hidden.
        if (level % 10 == 0 && playCount + 1 <= level)
        {
            coinObj.SetActive(true);
        }
        else {
            coinObj.SetActive(false);
        }
        // Closed slots get the mask and the constellation icon.
        if (this.isOpen == false)
        {
            maskLevelSlotObj.SetActive(true);
        }
        else
        { 
            maskLevelSlotObj.SetActive(false);
        }
        if (isOpen)
        {
            cons.gameObject.SetActive(false);
            txtLevel.text = level.ToString();
        }
        else
        {
            cons.gameObject.SetActive(true);

            // The constellation sprite is replaced only while a PackageSceneHandler exists;
            // otherwise the icon keeps its current sprite.
            if (PackageSceneHandler.Instance != null)
            {
                cons.sprite = PackageSceneHandler.Instance.constellationSprs[PackageSceneHandler.selectPackageIdx];
            }

            txtLevel.text = string.Empty;
        }
    }

    void OnClick(tk2dUIItem item)
    {
        // LevelSceneHandler subscribes to this event in its Awake.
        onClickWidget(this, isOpen);
    }
}
