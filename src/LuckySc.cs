/*
 * Runs a box-opening sequence each time the object is enabled. The start and mid animations play
 * once in turn, then end loops while two effect objects and two particle systems run, and the box
 * is then swapped for the gift display. The gift amount text depends on
 * GameController.gameController.luckyCheck and luckyCoin. The public Text and Win methods fill in
 * the material sprite and count, and up to four reward rows, choosing the bronze, silver or gold
 * sprite by a sort value from 1 to 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using UnityEngine.UI;

public class LuckySc : MonoBehaviour
{
    public GameObject box;
    public SkeletonGraphic sklGp;

    [SpineAnimation]
    public string start;
    [SpineAnimation]
    public string mid;
    [SpineAnimation]
    public string end;

    /// <summary>
    /// Set in OnEnable as well as Start, so the coroutine has it on the first enable without
    /// depending on Start.
    /// </summary>
    Spine.AnimationState amnState;

    public GameObject effectBg;
    public GameObject effect1;
    public GameObject effect2;
    public ParticleSystem par1;
    public ParticleSystem par2;

    public GameObject giftShow;
    public Text giftText;

    public GameObject materialSprite;
    public Sprite broze;
    public Sprite silver;
    public Sprite gold;

    public Text materialText;

    /// <summary>
    /// Rows addressed by Win's slot; each of m1 to m4 needs an Image component, and t1 to t4 show
    /// the matching counts.
    /// </summary>
    public GameObject m1, m2, m3, m4;
    public Text t1, t2, t3, t4;

    private void OnEnable()
    {
        amnState = sklGp.AnimationState;
        StartCoroutine(PlayOpenBox());
    }

    private void Start()
    {
        amnState = sklGp.AnimationState;
    }

    IEnumerator PlayOpenBox()
    {
        yield return new WaitForEndOfFrame();
        amnState.SetAnimation(0, start, false);
        // GetCurrent(0) returns the entry just set, so each wait covers one play of that animation
        // before the next one replaces it on track 0.
        yield return new WaitForSpineAnimationComplete(amnState.GetCurrent(0));
        amnState.SetAnimation(0, mid, false);
        yield return new WaitForSpineAnimationComplete(amnState.GetCurrent(0));
        // The end animation loops and keeps playing after the box is hidden, until OnDisable
        // clears the track.
        amnState.SetAnimation(0, end, true);
        effect1.SetActive(true);
        effect2.SetActive(true);
        par1.Play();
        par2.Play();
        // The effects stay on for 2 seconds and the background for 1 second more, so the gift
        // appears 3 seconds after end begins.
        yield return new WaitForSeconds(2);
        effect1.SetActive(false);
        effect2.SetActive(false);
        yield return new WaitForSeconds(1);
        effectBg.SetActive(false);

        // With luckyCheck 1 and luckyCoin 50 the text reads "+ 50", while 3 always gives "+ 5"; 2
        // or any other value keeps the previous text.
        switch (GameController.gameController.luckyCheck)
        {
            case 1:
                giftText.text = "+ " + GameController.gameController.luckyCoin;
                break;
            case 3:
                giftText.text = "+ 5";
                break;
        }
        // Shown for every luckyCheck value, including those that left giftText unchanged.
        materialSprite.SetActive(true);
        giftShow.SetActive(true);
        box.SetActive(false);
    }

    private void OnDisable()
    {
        // Stops the looping end animation so that the next enable begins again from start.
        amnState.ClearTracks();
    }


    //-------------------------------材料显示
    public void Text(int number, int sort)
    {
        // The count is written even when sort is outside 1 to 3, and in that case the previous
        // sprite stays.
        materialText.text = number.ToString();
        switch (sort)
        {
            case 1:
                materialSprite.GetComponent<Image>().sprite = broze;
                break;
            case 2:
                materialSprite.GetComponent<Image>().sprite = silver;
                break;
            case 3:
                materialSprite.GetComponent<Image>().sprite = gold;
                break;
        }
    }
    //材料 次数
    public void Win(int number, int sort, int slot)
    {
        // slot picks the row 1 to 4 and sort its sprite; the text becomes "+ number", so 12 gives "+
        // 12". A slot or sort out of range changes nothing.
        print(number + ":" + sort + ":" + slot);
        // Within a row the three sorts differ only in sprite, and the text is written the same way
        // in each.
        switch (slot)
        {
            case 1:
                switch (sort)
                {
                    case 1:
                        m1.GetComponent<Image>().sprite = broze;
                        t1.text = "+ " + number;
                        break;
                    case 2:
                        m1.GetComponent<Image>().sprite = silver;
                        t1.text = "+ " + number;
                        break;
                    case 3:
                        m1.GetComponent<Image>().sprite = gold;
                        t1.text = "+ " + number;
                        break;
                }
                break;

            case 2:
                switch (sort)
                {
                    case 1:
                        m2.GetComponent<Image>().sprite = broze;
                        t2.text = "+ " + number;
                        break;
                    case 2:
                        m2.GetComponent<Image>().sprite = silver;
                        t2.text = "+ " + number;
                        break;
                    case 3:
                        m2.GetComponent<Image>().sprite = gold;
                        t2.text = "+ " + number;
                        break;
                }
                break;

            case 3:
                switch (sort)
                {
                    case 1:
                        m3.GetComponent<Image>().sprite = broze;
                        t3.text = "+ " + number;
                        break;
                    case 2:
                        m3.GetComponent<Image>().sprite = silver;
                        t3.text = "+ " + number;
                        break;
                    case 3:
                        m3.GetComponent<Image>().sprite = gold;
                        t3.text = "+ " + number;
                        break;
                }
                break;

            case 4:
                switch (sort)
                {
                    case 1:
                        m4.GetComponent<Image>().sprite = broze;
                        t4.text = "+ " + number;
                        break;
                    case 2:
                        m4.GetComponent<Image>().sprite = silver;
                        t4.text = "+ " + number;
                        break;
                    case 3:
                        m4.GetComponent<Image>().sprite = gold;
                        t4.text = "+ " + number;
                        break;
                }
                break;
        }
    }
}
