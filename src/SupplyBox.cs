/*
 * A breakable crate. Each hit from a non-bot stickman takes one of its 4 health points and shows a
 * health bar for 2 seconds. The hit that reaches 0 applies the reward to that stickman and
 * destroys the box. The reward is a booster panel or a random weapon, depending on type, and is
 * skipped outside the PLAYING state or when the hitter is dead.
 */
using UnityEngine;

public class SupplyBox : MonoBehaviour
{
    public SUPPLY_TYPE type;


    public SpriteRenderer sprRend;
    public Sprite[] sprs;

    public SpriteRenderer healthSprite;
    int health = 4;

    public void SetBox(SUPPLY_TYPE t)
    {
        type = t;

        // The enum's integer value indexes sprs, so the array must follow SUPPLY_TYPE's order.
        sprRend.sprite = sprs[(int)type];
    }

    public void Reward(Stickman s)
    {
        if (GameplayController.instance.State != GAMEPLAY_STATE.PLAYING) return;

        if (s.isAlive)
        {
            switch (type)
            {
                case SUPPLY_TYPE.BOOSTER:
                    GameplayController.instance.OpenFreeBoosterPanel();
                    break;
                case SUPPLY_TYPE.WEAPON:
                    GameplayController.instance.CreateRandomWeapon(s);
                    break;
            }
        }
    }

    public void TakeDamage(Stickman s)
    {
        if (s.isBot) return;

        health--;

        ShowHealth();

        if (health <= 0)
        {
            Reward(s);

            Destroy(gameObject);
        }
    }

    void ShowHealth()
    {
        // Cancelling first restarts the 2-second hide delay, so quick hits keep the bar visible.
        CancelInvoke("HideHealth");
        healthSprite.gameObject.SetActive(true);

        // The bar is 2 units wide per point left: 6 after the first hit and 0 at the last. The
        // clamp keeps it from going negative.
        float w = Mathf.Clamp(2 * health, 0, 100000);

        healthSprite.transform.localScale = new Vector3(w, 1, 1);

        Invoke("HideHealth", 2);
    }

    void HideHealth()
    {
        healthSprite.gameObject.SetActive(false);
    }
}
