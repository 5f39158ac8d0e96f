/*
 * Turns on-screen joysticks, touches and keyboard keys into commands for the assigned stickman's
 * movement component, and runs the four boosters. Each frame, Update reads the movement joystick
 * for walking, jumping and crouching, and passes the attack joystick to Aim. It then writes
 * direction-joystick or keyboard input back into the movement joystick's RawValue, which is read
 * through Value on the next frame. While the tutorial runs, actions report checkpoints to the
 * TutorialController on the GameplayController object. The booster methods spend a stored booster,
 * or else its coin price, and then refresh the counts through UpdateBooster.
 */
using TutorialThongMinhVaiLoz;
using UnityEngine;
using UnityEngine.EventSystems;

public class Controller : MonoBehaviour {
    //  Declare
    public StickmanMovement currentStickmanMovement;
    public CanvasCustomJoyStick movementJoystick;
    public CanvasCustomJoyStick attackJoystick;
    public Canvas2DirectionJoystick directionJoystick;
    public GameObject touchAttackPad;
    public GameObject buttonGroup;
    public CONTROL_STYLE cStyle;
    /// <summary>
    /// Set by the first attack that schedules toTutorial, so the delayed checkpoint is queued only
    /// once; nothing in this class clears it.
    /// </summary>
    public bool callingTut;
    public IngameUIController ingameUI;
    /// <summary>
    /// These are thresholds on the attack joystick's normalized magnitude. An unarmed or melee
    /// stickman attacks past 0.6, while a ranged weapon needs a push past 0.9.
    /// </summary>
    float meeleMagnitude = 0.6f, rangedMagnitude = 0.9f;
    // Use this for initialization
    void Start () {
        ChangeControl ();
    }

    public void ChangeControl () {
        // The stored control setting is an integer cast to CONTROL_STYLE. If a TutorialController
        // exists in the scene, the movement joystick is always shown and buttonGroup is left
        // unchanged.
        cStyle = (CONTROL_STYLE) GameConfig.instance.Control;
        if (FindObjectOfType<TutorialController> () == null) {
            switch (cStyle) {
                case CONTROL_STYLE.ONE_JOYSTICK:       //  Single Joystick (Move and Jump) and Action Button
                    // The movement joystick is hidden here but is still read every frame; Update
                    // fills its x from directionJoystick.
                    movementJoystick.gameObject.SetActive (false);
                    buttonGroup.SetActive (true);
                    break;
                case CONTROL_STYLE.TWO_JOYSTICK:       //  Both Joystick
                    movementJoystick.gameObject.SetActive (true);
                    buttonGroup.SetActive (false);
                    break;
            }
            touchAttackPad.SetActive (true);
        } else {
            movementJoystick.gameObject.SetActive (true);
            touchAttackPad.SetActive (true);
        }
    }

    // Update is called once per frame
    void Update () {
        // Nothing runs until a stickman is assigned, not even the keyboard shortcuts.
        if (currentStickmanMovement == null)
            return;

        //  Movement
        if (movementJoystick.Value.magnitude > 0.1f) {
            if (movementJoystick.Value.x > 0) {
                currentStickmanMovement.MoveRight ();
                // When GameData.Tutorial is 0 or more, checkpoint 0 is reported. Its second
                // argument is 0 for right, 1 for left, 2 for jump and 3 for down.
                if (GameData.instance.Tutorial >= 0) {
                    TutorialController t = GameplayController.instance.gameObject.GetComponent<TutorialController>();
                    t.CompleteCheckPoint(0, 0);
                }
            } else {
                currentStickmanMovement.MoveLeft ();
                if (GameData.instance.Tutorial >= 0) {
                    TutorialController t = GameplayController.instance.gameObject.GetComponent<TutorialController>();
                    t.CompleteCheckPoint(0, 1);
                }
            }

            // Jumping or crouching needs y beyond ±0.4, well past the dead zone, so a mostly
            // sideways push only walks.
            if (movementJoystick.Value.y > 0.4f) {
                currentStickmanMovement.Jump ();
                if (GameData.instance.Tutorial >= 0) {
                    TutorialController t = GameplayController.instance.gameObject.GetComponent<TutorialController>();
                    t.CompleteCheckPoint(0, 2);
                }
            } else if (movementJoystick.Value.y < -0.4f) {
                currentStickmanMovement.Down ();
                if (GameData.instance.Tutorial >= 0) {
                    TutorialController t = GameplayController.instance.gameObject.GetComponent<TutorialController>();
                    t.CompleteCheckPoint(0, 3);
                }
            }

        } else {
            currentStickmanMovement.Standing ();
        }
        Aim (attackJoystick.Value);
        // v starts from the knob's current raw offset. Each input source below overwrites part of
        // it, and the result goes back through the clamping RawValue setter.
        Vector2 v = movementJoystick.RawValue;
        if (cStyle == CONTROL_STYLE.ONE_JOYSTICK && !movementJoystick.gameObject.activeSelf)
            v.x = directionJoystick.Value * movementJoystick.radius;
        // Keys write 100 raw units, which the setter clamps to radius. If D and A are both held,
        // A's -100 wins because its test comes after D's. A frame that releases D zeroes x and
        // skips the A checks.
        if (Input.GetKey (KeyCode.D)) {
            v.x = 100;

        }
        if (Input.GetKeyUp (KeyCode.D)) {
            v.x = 0;
        } else if (Input.GetKey (KeyCode.A)) {
            v.x = -100;

        } else if (Input.GetKeyUp (KeyCode.A)) {
            v.x = 0;
        }

        // S pushes y to -100, which crosses the -0.4 crouch threshold on the next frame; releasing
        // S clears it. These tests are chained, so pressing Space skips the S checks in that
        // frame.
        if (Input.GetKeyDown (KeyCode.Space)) {
            currentStickmanMovement.Jump ();
        } else if (Input.GetKeyDown (KeyCode.S)) {
            v.y = -100;
        } else if (Input.GetKeyUp (KeyCode.S)) {
            v.y = 0;
        }
        movementJoystick.RawValue = v;
        // K attacks on every frame it is held, while C, V, B and N use one booster per press.
        if (Input.GetKey (KeyCode.K)) {
            NearestAttack ();
        }
        if (Input.GetKeyDown(KeyCode.C)) {
            Heal();
        }
        if (Input.GetKeyDown(KeyCode.V)) {
            Shield();
        }
        if (Input.GetKeyDown(KeyCode.B)) {
            Kill();
        }
        if (Input.GetKeyDown(KeyCode.N)) {
            WeaponPickup();
        }
        if (Input.GetKeyDown(KeyCode.Escape)) {
            GameplayController.instance.PauseGame();
        }
    }

    /// <summary>
    /// These are public entry points; TouchToAttack calls Attack. Each one ignores the call while
    /// no stickman is assigned.
    /// </summary>
    public void Jump () {
        if (currentStickmanMovement == null)
            return;
        currentStickmanMovement.Jump ();
    }

    public void Attack (Vector3 position) {
        if (currentStickmanMovement == null)
            return;
        currentStickmanMovement.TouchAttack (position);
    }

    public void CrounchDown () {
        if (currentStickmanMovement == null)
            return;
        currentStickmanMovement.Down ();
    }

    public void CrounchUp () {

    }

    public void Block () {
        if (currentStickmanMovement == null)
            return;
        currentStickmanMovement.Block ();
    }

    public void EndBlock () {
        if (currentStickmanMovement == null)
            return;
        currentStickmanMovement.EndBlock ();
    }
    /// <summary>
    /// dir is the attack joystick's normalized value. Aiming starts above 0.2, and attacking needs
    /// the weapon-dependent threshold. Example: with a ranged weapon, a push of 0.7 aims but calls
    /// StopAttack, while 0.95 attacks.
    /// </summary>
    void Aim (Vector2 dir) {
        if (dir.magnitude > 0.2f) {
            currentStickmanMovement.aim (dir);
        }
        float magnitude = 0;
        // Having no weapon counts as melee.
        if (!currentStickmanMovement.stickman.HasWeapon || 
            (currentStickmanMovement.stickman.HasWeapon && currentStickmanMovement.stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.MELEE)) {
            magnitude = meeleMagnitude;
        } else {
            magnitude = rangedMagnitude;
        }
        if (dir.magnitude > magnitude) {
            currentStickmanMovement.Attack (dir);
            if (GameData.instance.Tutorial >= 0 && !callingTut) {
                callingTut = true;

                // Invoke looks the method up by its name string, so toTutorial must keep that
                // name. Checkpoint (1, 0) fires one second later.
                Invoke("toTutorial", 1f);
            }
        } else {
            currentStickmanMovement.StopAttack ();
        }
    }

    void toTutorial () {
        TutorialController t = GameplayController.instance.gameObject.GetComponent<TutorialController> ();
        t.CompleteCheckPoint (1, 0);

    }
    // use item
    public void Heal() {
        // This works while playing or when Tutorial is 2. Without a TutorialController, a stored
        // booster is spent first; otherwise the price from shopBoosterData entry 0 is deducted if
        // CheckEnoughCoin allows it. If neither applies, nothing happens. With a
        // TutorialController, the heal is free and the counts are unchanged.
        if (GameplayController.instance.State == GAMEPLAY_STATE.PLAYING || GameData.instance.Tutorial == 2) {
            int price = GameData.instance.shopBoosterData[0]["price"].AsInt;
            if (GameplayController.instance.gameObject.GetComponent<TutorialController>() == null) {
                if (GameData.instance.HealBooster > 0) {
                    GameData.instance.HealBooster--;
                    currentStickmanMovement.stickman.Heal();
                    UpdateBooster();
                }
                else if(ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(price)) {
                    GameData.instance.Coin -= price;
                    currentStickmanMovement.stickman.Heal();
                    UpdateBooster();
                }
            }
            else {
                currentStickmanMovement.stickman.Heal();
                UpdateBooster();
            }
        }
    }

    public void Shield() {
        if (GameplayController.instance.State == GAMEPLAY_STATE.PLAYING || GameData.instance.Tutorial == 2) {
            // Same flow as Heal, using shopBoosterData entry 1 and ShieldBooster.
            int price = GameData.instance.shopBoosterData[1]["price"].AsInt;
            if (GameplayController.instance.gameObject.GetComponent<TutorialController>() == null) {
                if (GameData.instance.ShieldBooster > 0) {
                    GameData.instance.ShieldBooster--;
                    currentStickmanMovement.stickman.Shield();
                    UpdateBooster();
                }
                else if(ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(price)) {
                    GameData.instance.Coin -= price;
                    currentStickmanMovement.stickman.Shield();
                    UpdateBooster();
                }
            }
            else {
                currentStickmanMovement.stickman.Shield();
                UpdateBooster();
            }
        }
    }

    public void Kill() {
        if (GameplayController.instance.State == GAMEPLAY_STATE.PLAYING || GameData.instance.Tutorial == 2) {
            // Same flow as Heal, using entry 2 and BuffBooster, and applying BuffHit.
            int price = GameData.instance.shopBoosterData[2]["price"].AsInt;
            if (GameplayController.instance.gameObject.GetComponent<TutorialController>() == null) {
                if (GameData.instance.BuffBooster > 0) {
                    GameData.instance.BuffBooster--;
                    currentStickmanMovement.stickman.BuffHit();
                    UpdateBooster();
                }
                else if(ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(price)) {
                    GameData.instance.Coin -= price;
                    currentStickmanMovement.stickman.BuffHit();
                    UpdateBooster();
                }
            }
            else {
                currentStickmanMovement.stickman.BuffHit();
                UpdateBooster();
            }
        }
    }

    public void WeaponPickup() {
        if (GameplayController.instance.State == GAMEPLAY_STATE.PLAYING || GameData.instance.Tutorial == 2) {
            // Same flow as Heal, using entry 3 and WeaponBooster.
            int price = GameData.instance.shopBoosterData[3]["price"].AsInt;
            if (GameplayController.instance.gameObject.GetComponent<TutorialController>() == null) {
                if (GameData.instance.WeaponBooster > 0) {
                    GameData.instance.WeaponBooster--;
                    currentStickmanMovement.stickman.WeaponPickup();
                    UpdateBooster();
                }
                else if(ShopAllUI.instance.coinUI.coinShow.CheckEnoughCoin(price)) {
                    GameData.instance.Coin -= price;
                    currentStickmanMovement.stickman.WeaponPickup();
                    UpdateBooster();
                }
            }
            else {
                currentStickmanMovement.stickman.WeaponPickup();
                UpdateBooster();
            }
        }
    }

    void UpdateBooster() {
        // At tutorial stage 2 the counts go to the tutorial's display and no daily-mission
        // progress is added. Otherwise the in-game UI is updated and one USE_BOOSTER is recorded.
        // The shop's booster amounts are refreshed in both cases.
        if (GameData.instance.Tutorial == 2) {
            TutorialController t = GameplayController.instance.gameObject.GetComponent<TutorialController>();
            t.SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
        }
        else {
            ingameUI.SetBoosters(GameData.instance.HealBooster, GameData.instance.ShieldBooster, GameData.instance.BuffBooster, GameData.instance.WeaponBooster);
            GameData.instance.AddDailyMission(DAILY_MISSION.USE_BOOSTER, 1);
        }
        Debug.Log(ShopAllUI.instance + " ");
        ShopAllUI.instance.boosterUI.ShowBoostersAmount();
    }

    /// <summary>
    /// Targets the torso of the closest stickman whose allyFlag differs, ignoring any at 1000 units
    /// or more. For example, with opponents at 3 and 8 units, the one at 3 is hit. If there is
    /// none, it strikes at the hip position shifted by lookSide on x.
    /// </summary>
    public void NearestAttack() {

        float minDist = 1000f;
        Transform nearestPlayer = null;
        foreach (Stickman s in GameplayController.instance.players) {
            if (currentStickmanMovement != null && s.allyFlag != currentStickmanMovement.stickman.allyFlag) {
                float dist = Vector3.Distance(s.torso.position, currentStickmanMovement.stickman.torso.position);
                if (dist < minDist) {
                    minDist = dist;
                    nearestPlayer = s.torso;
                }
            }
        }
        if (nearestPlayer != null)
            currentStickmanMovement.TouchAttack(nearestPlayer.position);
        else 
            if (currentStickmanMovement != null) currentStickmanMovement.TouchAttack(currentStickmanMovement.stickman.hip.position + new Vector3(currentStickmanMovement.lookSide, 0, 0));
        // This shares callingTut with Aim, so whichever attack comes first queues the delayed
        // checkpoint.
        if (GameData.instance.Tutorial >= 0 && !callingTut) {
            callingTut = true;

            Invoke("toTutorial", 1f);
        }
    }
} //End of class
