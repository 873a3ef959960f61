/*
 * Runs one button of the in-game bar. A slot 1 button offers a turtle whose price comes from its
 * TurtleController, and a slot 5 button offers a skill whose number, recharge time and price come
 * from the object's name. Each frame, Update counts down any recharge, fills img to show the time
 * left, toggles the img2 overlay, and turns the collider on or off. That choice depends on energy,
 * recharge state and, for skill buttons, the chief's playing flag. SetTime loads the countdown
 * that runs while check is 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChooseSlotButton : MonoBehaviour
{
    public GameObject turtleObject;

    public Text info;

    public Image img;

    public GameObject img2;

    public GameObject avt;

    public Collider2D col;

    [HideInInspector]
    public int sortTurtleObject;

    public int serialSlot;//position in bar

    /// <summary>
    /// check is 0 when ready and 1 when recharging; Update sets it back to 0 once the countdown
    /// reaches zero.
    /// </summary>
    [HideInInspector]
    public int check; // check recharge

    public float timeReCharge;

    public int price;

    public int sttSkill;

    float timeLeftReCharge;

    TurtleController tc;

    /// <summary>
    /// A chosen turtle button hides its overlay regardless of energy.
    /// </summary>
    [HideInInspector]
    public bool choosen;


    // Start is called before the first frame update
    void Start()
    {
        if (serialSlot == 1)
        {
            tc = turtleObject.GetComponent<TurtleController>();
            // The fasterGift price is 80 percent in integer maths, truncating: a total of 99 gives
            // 7920 / 100 = 79.
            if(!GameController.gameController.fasterGift) price = tc.totalPrice;
            else price = (tc.totalPrice * 80 / 100);
            
            info.text = price.ToString();
            avt.GetComponent<Image>().sprite = tc.avatar;
            sortTurtleObject = tc.sortTurtle;

            img.GetComponent<Image>().sprite = tc.avatar;
            img2.GetComponent<Image>().sprite = tc.avatar;
        }

        if (serialSlot == 5)
        {
            img.GetComponent<Image>().sprite = avt.GetComponent<Image>().sprite;
            img2.GetComponent<Image>().sprite = avt.GetComponent<Image>().sprite;

            // The object's name picks the skill; if it matches none of the DataString names, the
            // inspector values of sttSkill, timeReCharge and price stay.
            if (gameObject.name == DataString.FIREBALLS)
            {
                sttSkill = 1;
                timeReCharge = 30;
                price = 200;
            }

            if (gameObject.name == DataString.FREEZE)
            {
                sttSkill = 2;
                timeReCharge = 10;
                price = 125;
            }

            if (gameObject.name == DataString.TORNADO)
            {
                sttSkill = 3;
                timeReCharge = 25;
                price = 175;
            }

            if (gameObject.name == DataString.POISONEFFECTS)
            {
                sttSkill = 4;
                timeReCharge = 25;
                price = 150;
            }

            if (gameObject.name == DataString.PUSHTHEMOUT)
            {
                sttSkill = 6;
                timeReCharge = 20;
                price = 150;
            }

            if (gameObject.name == DataString.DRAGONTAILS)
            {
                sttSkill = 5;
                timeReCharge = 20;
                price = 200;
            }

            info.text = price.ToString();
        }



    }

    // Update is called once per frame
    void Update()
    {
        switch (serialSlot)
        {
            case 1:

                // While recharging, the collider stays off and img shrinks with the time left:
                // with timeReCharge 20 and 5 seconds left, fillAmount is 0.25.
                switch (check)
                {
                    case 0:
                        EnableCollision();
                        break;
                    case 1:
                        DisableCollision();
                        timeLeftReCharge -= Time.deltaTime;
                        img.fillAmount = timeLeftReCharge / timeReCharge;
                        if (timeLeftReCharge <= 0) check = 0;
                        break;

                }

                // The overlay shows when serialChooseCheck is 1 or energy is short, and hides when
                // neither holds.
                if (!choosen)
                {
                    if (img2.activeInHierarchy && GameController.gameController.serialChooseCheck == 0 && price <= GameController.gameController.energyPoint)
                    {
                        img2.SetActive(false);

                    }

                    if (!img2.activeInHierarchy)
                    {
                        if (GameController.gameController.serialChooseCheck == 1 || price > GameController.gameController.energyPoint)
                        {
                            img2.SetActive(true);
                        }
                    }
                }


                if (choosen && img2.activeInHierarchy)
                {
                    img2.SetActive(false);
                }

                // The affordability check runs after the recharge switch. If energy is enough, it
                // turns the collider back on once the button has recharged.
                if (price <= GameController.gameController.energyPoint && check == 0)
                {
                    EnableCollision();
                }
                // This step runs last in the frame, so an unaffordable button ends up without a
                // collider even when the recharge switch enabled it.
                if (price > GameController.gameController.energyPoint)
                {
                    DisableCollision();
                }
                break;

            case 5:

                switch (check)
                {
                    case 0:
                        EnableCollision();
                        break;
                    case 1:
                        DisableCollision();
                        timeLeftReCharge -= Time.deltaTime;
                        img.fillAmount = timeLeftReCharge / timeReCharge;
                        if (timeLeftReCharge <= 0) check = 0;
                        break;
                }

                // Skill buttons are also blocked while the chief's playing flag is set. The two
                // conditions are complementary, so each frame either clears the overlay or shows
                // it and disables the collider.
                if (price <= GameController.gameController.energyPoint && !GameController.gameController.chiefTower.GetComponent<ChiefController>().playing)
                {
                    if (img2.activeInHierarchy) img2.SetActive(false);
                    if (check == 0) EnableCollision();
                }

                if (price > GameController.gameController.energyPoint || GameController.gameController.chiefTower.GetComponent<ChiefController>().playing)
                {
                    if (!img2.activeInHierarchy) img2.SetActive(true);
                    DisableCollision();
                }

                break;
        }
    }

    /// <summary>
    /// Both helpers write enabled only when isActiveAndEnabled differs from the wanted state.
    /// </summary>
    void DisableCollision()
    {
        if (col.isActiveAndEnabled) col.enabled = false;
    }

    void EnableCollision()
    {
        if (!col.isActiveAndEnabled) col.enabled = true;
    }

    /// <summary>
    /// Restarts the countdown from the full recharge time; Update counts it down only while check
    /// is 1.
    /// </summary>
    public void SetTime()
    {
        timeLeftReCharge = timeReCharge;
    }
}
