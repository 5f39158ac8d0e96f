/*
 * Drives one computer-controlled Stickman. Update runs a start delay and an alert check, then
 * calls DecideNextMove every decideMoveRate seconds to pick moveState and targetMovement, which
 * ApplyMovement carries out each frame. FixedUpdate handles attacking: unarmed and melee fighters
 * strike whenever in range, while ranged weapons aim with vertical jitter and fire in short
 * bursts. Several paths share unusualMove and uMove, a timed forced move that overrides normal
 * navigation: OnTargetAttack, pathfinding, retreat and ChangeAttackSide. attackCooldownTime links
 * CheckToAttack to the score from CalculateScore. When readyAttack is false, Start reads the
 * target's torso, so TargetStickman must be assigned before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AIThongMinhVaiCaLoz
{
    //Stickman AI
    public class StickmanAI : MonoBehaviour
    {
        public Transform behaviourTarget;
        private Stickman _targetStickman;
        /// <summary>
        /// Setting moves the OnTargetAttack handler from the previous target to the new one;
        /// OnDestroy unsubscribes from the current target.
        /// </summary>
        public Stickman TargetStickman
        {
            get
            {
                return _targetStickman;
            }
            set
            {
                if (_targetStickman != null)
                {
                    // Unsubscribing before the swap stops this AI from dodging attacks made by a
                    // stickman it no longer targets.
                    _targetStickman.OnStickmaAttack -= OnTargetAttack;
                }
                _targetStickman = value;
                value.OnStickmaAttack += OnTargetAttack;
            }
        }
        #region Global
        private Stickman stickman;
        public Transform head;
        private StickmanMovement movement;
        public List<Stickman> listTarget;
        //attacking factors
        public bool readyAttack = false;
        public int moneyKill = 0;
        /// <summary>
        /// Read by OnDropWeapon and InitAI. Higher values give faster movement, a shorter unarmed
        /// attack delay and wider keep and danger ranges.
        /// </summary>
        public int diffculty = 0;
        //state
        float decideTimeRun = 0;
        /// <summary>
        /// Seconds between DecideNextMove calls. SetDifficulty overwrites it.
        /// </summary>
        public float decideMoveRate = 0.25f;
        //range to check danger
        float checkDangerRange = 20f;
        //height that Stickman will decide to jump instead
        float jumpOffset = 7f;
        //delay after spawn to start Thinking
        float delayStartMove = 0.5f;
        //general boost/lag for harder difficulty
        float lagCoolDownDuration = 2f;
        //set timer for Stickman AI, giving them lag
        float lagTimeRun = 1f;
        //the duration to which Stickman stop completely
        float lagFixedDuration = 1.5f;
        #endregion
        //weapon range computing
        public float weaponAttackRange;
        /// <summary>
        /// Seconds copied into attackCooldownTime after each attack that lands in range.
        /// </summary>
        public float attackRate; // depends on the weapon type
        #region Overriding Variable
        /// <summary>
        /// What ApplyMovement steers toward: the target's torso, a loose weapon or a Damage-tagged
        /// collider. It is set to null when the target leaves the play area.
        /// </summary>
        public Transform targetMovement;
        /// <summary>
        /// Chosen by DecideNextMove and carried out by ApplyMovement. Start sets IDLE or PATROL
        /// before the AI becomes alert.
        /// </summary>
        public AI_MOVEMENT_STATE moveState = AI_MOVEMENT_STATE.IDLE;
        public AI_INTERACT_STATE interactState = AI_INTERACT_STATE.ATTACK;
        //SCORE
        public float stickScore = 0;
        public float hitandrun = 0;
        public float campingTime;
        /// <summary>
        /// Counted down only inside CheckToAttack. It therefore ticks only while FixedUpdate has a
        /// target.
        /// </summary>
        public float attackCooldownTime = 0;
        /// <summary>
        /// True when the same ground collider lies directly between this stickman and its target
        /// vertically.
        /// </summary>
        public bool pathFinding = false;
        #endregion
        #region Camping
        //delay to back off to camp
        private float burstDelay = 0.5f;
        /// <summary>
        /// Seconds left of a forced move in direction uMove. While it is positive, TO_TARGET skips
        /// normal navigation.
        /// </summary>
        private float unusualMove = 0;
        private float uMove = 0;
        /// <summary>
        /// After a burst ends, seconds before the ranged weapon may fire again. It is set from
        /// burstDelay.
        /// </summary>
        private float burstCooldown = 0;
        /// <summary>
        /// Shots left in the current burst. It is refilled with 2 to 4 when it reaches 0.
        /// </summary>
        private float burstCount = 0;
        #endregion
        //patrol set up
        private float patrolMove = 1f;
        /// <summary>
        /// Distance held from the target when stickScore is negative. InitAI adds the difficulty to
        /// it.
        /// </summary>
        float keepRange = 12f;
        //tweak value of Score
        float pointAtScore = 2.5f;
        /// <summary>
        /// Score weights summed by CalculateScore. The best case totals 2.5+2+1+0.5+0.5+5 = 11.5.
        /// </summary>
        float yCordinateScore = 2f;
        float weaponScore = 1f;
        float healthScore = 0.5f;
        /// <summary>
        /// This weight is smaller than the other terms' combined 6.5. So with this stickman's
        /// attack ready the score spans -1.5 to 11.5, and while cooling down it spans -11.5 to 1.5.
        /// </summary>
        float myCooldownAttackScore = 5f;
        float enemyCooldownAttackScore = 0.5f;

        /// <summary>
        /// Maps difficulty to the decision interval: 0 gives 0.3 s, 1 gives 0.2 s, and 2 or more
        /// gives 0.1 s. A negative value keeps the current interval. It then refreshes attack range
        /// and rate from the current weapon.
        /// </summary>
        public void SetDifficulty(int diff)
        {
            if (diff == 0)
            {
                decideMoveRate = 0.3f;

            }
            else if (diff == 1)
            {
                decideMoveRate = 0.2f;

            }
            else if (diff == 2)
            {
                decideMoveRate = 0.1f;

            }
            else if (diff >= 3)
            {
                decideMoveRate = 0.1f;
            }
            // Looking the component up here lets SetDifficulty work even if it runs before Start
            // has cached it.
            if (stickman == null)
            {
                stickman = GetComponent<Stickman>();
            }
            if (stickman.HasWeapon)
            {
                OnPickupWeapon(stickman.Holder.CurrentWeapon);
            }
            else
            {
                OnDropWeapon();
            }
        }
        /// <summary>
        /// Subscribed to the holder in Start. It copies the weapon's preferred range and attack
        /// delay.
        /// </summary>
        void OnPickupWeapon(Weapon w)
        {
            weaponAttackRange = w.preferedRange;
            if (w.type == WEAPON_TYPE.MELEE)
            {
                attackRate = w.attackDelay;
            }
            else
            {
                attackRate = w.attackDelay;
            }
        }
        void OnDropWeapon()
        {
            weaponAttackRange = 4f;
            // Unarmed attack delay. At difficulty 0 it is 0.1–0.2 + 0.12 + 1.5 = 1.72–1.82 s; at
            // difficulty 3 it is 0.1–0.2 + 0 + 0.6 = 0.7–0.8 s.
            attackRate = Random.Range(0.1f, 0.2f) + 0.04f * (3 - diffculty) + 0.3f * (5 - diffculty);
        }

        private void OnDestroy()
        {
            if (_targetStickman != null)
            {
                _targetStickman.OnStickmaAttack -= OnTargetAttack;
            }
        }
        // Use this for initialization
        void Start()
        {
            stickman = GetComponent<Stickman>();
            movement = GetComponent<StickmanMovement>();
            // Keeps weaponAttackRange and attackRate in step with whatever the holder picks up or
            // drops.
            stickman.Holder.OnPickupWeapon += OnPickupWeapon;
            stickman.Holder.OnDropWeapon += OnDropWeapon;
            movement.Standing();
            // Turns off physical collision between this stickman's parts and every other player on
            // the same allyFlag.
            if (GameplayController.instance != null)
            {
                foreach (var s in GameplayController.instance.players)
                {
                    if (s != stickman && s.allyFlag == stickman.allyFlag)
                    {
                        IgnoreCollider(s);
                    }
                }
            }
            if (!readyAttack)
            {
                targetMovement = _targetStickman.torso;
                // The integer overload excludes the maximum, so the result is 0 or 1, a 50/50 pick
                // between IDLE and PATROL.
                int random = Random.Range(0, 2);
                if (random == 0)
                {
                    moveState = AI_MOVEMENT_STATE.IDLE;
                    stickman.stickngu.SetActive(true);
                }
                else
                {
                    moveState = AI_MOVEMENT_STATE.PATROL;
                }
            }
            // Runs once, and multiplies the movement forces and adds to ranges using the diffculty
            // field.
            InitAI(diffculty);

        }
        /// <summary>
        /// Calls Physics.IgnoreCollision for every pair of part colliders, so it costs n×m calls.
        /// </summary>
        void IgnoreCollider(Stickman s)
        {
            foreach (var part in stickman.listStickmanPart)
            {
                foreach (var part2 in s.listStickmanPart)
                {
                    Physics.IgnoreCollision(part.PartCollider, part2.PartCollider, ignore: true);
                }
            }

        }
        void Update()
        {
            // A frozen stickman skips all thinking, including the start delay countdown.
            if (movement.freeze)
            {
                return;
            }
            //delay to start moving
            if (delayStartMove > 0f)
            {
                // For the first 0.5 s after spawning, the stickman only stands.
                delayStartMove -= Time.deltaTime;
                movement.Standing();
                return;
            }
            if (!stickman.isAlive)
            {
                return;
            }
            // Becomes alert when the target comes within 15 units. It also becomes alert when any
            // listed player within 15 units is hurt or has stickchamthan active. In both cases it
            // switches to IDLE until the next decision.
            if (!readyAttack && _targetStickman != null)
            {
                if (Vector3.Distance(stickman.torso.position, _targetStickman.torso.position) < 15)
                {
                    readyAttack = true;
                    stickman.stickthuoc.SetActive(false);
                    moveState = AI_MOVEMENT_STATE.IDLE;
                    stickman.SetChamThan();
                }
                if (GameplayController.instance != null)
                {
                    foreach (var s in GameplayController.instance.players)
                    {
                        if (Vector3.Distance(stickman.torso.position, s.torso.position) < 15)
                        {
                            if (s.currentHealth < s.maxHealth || s.stickchamthan.activeSelf)
                            {
                                readyAttack = true;
                                stickman.stickthuoc.SetActive(false);
                                moveState = AI_MOVEMENT_STATE.IDLE;
                                stickman.SetChamThan();
                            }
                        }
                    }
                }
            }
            //consider next decision
            if (decideTimeRun > 0f)
            {
                decideTimeRun -= Time.deltaTime;
            }
            else
            {
                // decideTimeRun starts at 0, so the first decision runs on the first frame after
                // the start delay.
                decideTimeRun = decideMoveRate;

                DecideNextMove();
            }

            // Decisions continue while out of control, but no movement is applied.
            if (movement.onOutControl)
            {
                return;
            }
            bool lostTarget = false;
            if (!stickman.demo && targetMovement != null)
            {
                // A target beyond 50 on x or below -25 on y counts as lost. This check is skipped
                // in demo mode.
                if (Mathf.Abs(targetMovement.position.x) > 50 || targetMovement.position.y < -25f)
                {
                    moveState = AI_MOVEMENT_STATE.IDLE;
                    targetMovement = null;
                    lostTarget = true;
                }
            }
            //excute the next move
            if (!lostTarget)
            {
                // Movement runs only while the targeted stickman is alive; otherwise the AI
                // stands.
                if (_targetStickman.isAlive)
                {
                    ApplyMovement();
                }
                else
                {
                    movement.Standing();
                }
            }

            // Random.Range(0, 1000) yields 0–999, so 5 of 1000 values trigger. That is a 0.5% jump
            // chance per frame while armed.
            if (Random.Range(0, 1000) < 5 && stickman.HasWeapon)
            {
                movement.Jump();
            }
        }

        private void FixedUpdate()
        {
            if (_targetStickman != null)
            {
                // Unarmed and melee fighters attack whenever in range. Only ranged weapons use
                // bursts.
                if (!stickman.HasWeapon || (stickman.HasWeapon && stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.MELEE))
                {
                    CheckToAttack();
                }
                else
                {
                    // A fresh vertical offset of up to ±10 units each physics step spreads the
                    // shots.
                    movement.aim(_targetStickman.torso.position - stickman.Holder.transform.position + Vector3.up * Random.Range(-10f, 10f));
                    if (burstCooldown > 0)
                    {
                        burstCooldown -= Time.deltaTime;
                    }
                    else
                    {
                        if (burstCount <= 0)
                        {
                            // The integer overload gives 2, 3 or 4 shots.
                            burstCount = Random.Range(2, 5);
                        }
                        // Only shots that actually fire reduce the burst, so being out of range or
                        // cooling down does not use it up.
                        var fire = CheckToAttack();
                        if (fire)
                        {
                            burstCount--;
                        }
                        if (burstCount <= 0)
                        {
                            // The pause between bursts is 0.5 s plus 0.1 s per difficulty level
                            // after InitAI.
                            burstCooldown = burstDelay;
                        }
                    }
                }
            }
        }

        #region Move And Attack
        /// <summary>
        /// Handler on the target's attack event. Its reaction depends on which side of the target
        /// this stickman stands.
        /// </summary>
        void OnTargetAttack(Stickman target, Vector3 attackVector)
        {
            if (movement == null)
            {
                return;
            }
            float distanceSide = (stickman.torso.position.x - target.torso.position.x);
            // The product is 0 or more when the attack's x direction points toward this stickman's
            // side. Unity's Mathf.Sign returns 1 for 0.
            if (distanceSide * attackVector.x >= 0)
            {
                float distance = Vector3.Distance(stickman.torso.position, target.torso.position);
                // Very close, it jumps over the attack. If a wall or hole blocks retreat within
                // 2.5, it forces a 1 s move back toward the target. Otherwise it steps away.
                if (distance < 4f)
                {
                    movement.Jump();
                }
                else if (stickman.CheckWallAhead(Mathf.Sign(distanceSide), 2.5f) || stickman.CheckHoleAll(Mathf.Sign(distanceSide), 10, 2.5f))
                {
                    unusualMove = 1;
                    uMove = -Mathf.Sign(distanceSide);
                }
                else
                {
                    movement.Move(Mathf.Sign(distanceSide));
                }
            }
        }

        /// <summary>
        /// Returns true only when an attack is issued. The cooldown is decremented here rather than
        /// in Update.
        /// </summary>
        bool CheckToAttack()
        {
            if (attackCooldownTime > 0f)
            {
                attackCooldownTime -= Time.deltaTime;
                return false;
            }

            // Reach is 1.4 times the weapon range. For example, the unarmed range of 4 gives 5.6
            // units.
            if (Vector3.Distance(_targetStickman.torso.position, stickman.torso.position) < weaponAttackRange * 1.4f)
            {
                // Aims at the target's hip from the hold point, with up to ±5 units of random
                // vertical offset.
                movement.Attack(_targetStickman.hip.position - stickman.Holder.holdTransform.position +
                    new Vector3(0, Random.Range(-5f, 5f), 0));
                attackCooldownTime = attackRate;
                return true;
            }
            movement.StopAttack();
            return false;
        }
        #endregion
        #region Decide Function
        /// <summary>
        /// Scans every Weapon in the scene on each call. It returns the nearest unowned one within
        /// 50.18122 of the head, skipping one whose delayedPickStick is this stickman. It returns
        /// null if none qualifies.
        /// </summary>
        Transform GetWeaponTarget()
        {
            Weapon[] weapons = FindObjectsOfType<Weapon>();
            float dist = 50.18122f;
            Transform dropWeapon = null;
            foreach (var w in weapons)
            {
                if (!w.HasOwner)
                {
                    if (w.delayedPickStick != stickman)
                    {
                        float distance = Vector3.Distance(head.position, w.transform.position);
                        if (distance < dist)
                        {
                            dist = distance;
                            dropWeapon = w.transform;
                        }
                    }
                }
            }
            return dropWeapon;
        }
        Transform GetDangerNearBy(float range)
        {
            Transform potentialhit = null;
            // The radius is checkDangerRange, 20 plus the difficulty after InitAI. The first
            // Damage-tagged collider found is returned, and the results are not sorted by
            // distance.
            Collider[] inRadius = Physics.OverlapSphere(stickman.torso.position, checkDangerRange);
            foreach (var hit in inRadius)
            {
                if (hit.gameObject.CompareTag("Damage"))
                {
                    potentialhit = hit.transform;
                    break;
                }
            }
            return potentialhit;
        }
        /// <summary>
        /// Ranged weapons double the reach, and a further 1.2 factor applies. For example, range 10
        /// with a ranged weapon passes under 24 units.
        /// </summary>
        bool checkRange(float range)
        {
            if (targetMovement == null)
            {
                return false;
            }
            float rangeFactor = 1;
            if (stickman.HasWeapon && stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.RANGED)
            {
                rangeFactor *= 2;
            }
            float distance = Vector3.Distance(stickman.torso.position, targetMovement.position);
            if (distance < range * 1.2f * rangeFactor)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        bool checkWallBetween()
        {
            // Casts horizontally at the lower of the two heights, at z = 0, against the ground
            // layers only.
            float posY = stickman.torso.position.y < targetMovement.position.y ? stickman.torso.position.y : targetMovement.position.y;
            Vector3 v1 = new Vector3(stickman.torso.position.x, posY, 0);
            Vector3 v2 = new Vector3(targetMovement.position.x, posY, 0);
            return Physics.Linecast(v1, v2, stickman.groundLayerMask.value);
        }
        /// <summary>
        /// If the target is more than jumpOffset (7) above, it returns true at once. If the target
        /// is more than 7 below, it returns false. Otherwise both the 6-unit and 20-unit hole
        /// checks toward side must report true.
        /// </summary>
        bool HoleJumpOrNot(float side)
        {
            float checkDownRange = 6;
            float checkUpRange = 20;
            int direct;
            if (targetMovement.position.y > stickman.torso.position.y + jumpOffset)
            {
                direct = -1;//stick move down Y- 
            }
            else if (stickman.torso.position.y > targetMovement.position.y + jumpOffset)
            {
                direct = 1;// sitck move up Y+ 
            }
            else
            {
                direct = 0;
            }

            if (direct == 1)
            {
                //Hole- is Up
                return false;
            }
            else if (direct == -1)
            {
                //hole+ is down
                return true;
            }

            bool down = stickman.CheckHoleAll(side, checkDownRange, 1f);
            bool up = stickman.CheckHoleAll(side, checkUpRange, 1f);
            if (!down) { return false; }

            if (!up) { return false; }
            return true;
        }
        private Collider CheckCollider(Vector3 position, float dir, float distance)
        {
            // RaycastAll gives no guaranteed order, so the hits are sorted to return the nearest.
            var hit = Physics.RaycastAll(new Ray(position, Vector3.up * dir), distance, stickman.groundLayerMask);
            if (hit.Length > 0)
            {
                System.Array.Sort(hit, (a, b) => a.distance.CompareTo(b.distance));
                return hit[0].collider;
            }
            return null;
        }
        #endregion
        #region Apply Score
        //Apply Assigned Action
        void ApplyMovement()
        {
            //can not control some stickman
            if (stickman.movement.nonWeaponAttack)
            {
                return;
            }
            float sideDir = 0f;
            // Every later step reads targetMovement's position, so a null target means standing
            // still.
            if (targetMovement == null)
            {
                movement.Standing();
                return;
            }
            float lookDown = 2f;
            // Computed once per call, it gates every jump in TO_TARGET.
            bool holeCheck = stickman.CheckHoleAll(0, -1, 6f);

            stickScore = CalculateScore(_targetStickman);//calulate AI stick score
            switch (moveState)
            {
                case AI_MOVEMENT_STATE.IDLE:
                    {
                        movement.Standing();
                    }
                    break;
                case AI_MOVEMENT_STATE.TO_TARGET:
                    {
                        stickman.stickngu.SetActive(false);
                        //move noraml first meet hole+ or wall or lookback
                        if (unusualMove > 0)
                        {
                            unusualMove -= Time.deltaTime;
                            movement.Move(uMove);
                            // When roughly under or over the target (within 2 on x) and within
                            // jump height, it jumps if holeCheck allows.
                            if (Mathf.Abs(targetMovement.position.x - stickman.torso.position.x) < 2)
                            {
                                if (Mathf.Abs(targetMovement.position.y - stickman.torso.position.y) < jumpOffset && holeCheck)
                                {
                                    movement.Jump();
                                }
                            }

                            // A wall or hole ahead halts the forced move, but its timer keeps
                            // running out.
                            if ((stickman.CheckWallAhead(uMove, lookDown)) || stickman.CheckHoleAll(uMove, 6, lookDown))
                            {
                                movement.Standing();
                            }
                        }
                        //ground not same line
                        else
                        {
                            // -1 means the target is higher and 1 means lower. When heights are
                            // equal, both colliders stay null and pathFinding becomes false.
                            int direct;
                            if (targetMovement.position.y > stickman.torso.position.y)
                            {
                                direct = -1;//stick move down Y- 
                            }
                            else if (stickman.torso.position.y > targetMovement.position.y)
                            {
                                direct = 1;// sitck move up Y+ 
                            }
                            else
                            {
                                direct = 0;
                            }
                            Collider cTarget = null;
                            Collider cStick = null;
                            // Casts up to 15 units from the target toward this stickman and from
                            // this stickman toward the target. Hitting the same collider means one
                            // platform separates them.
                            if (direct == -1)
                            {
                                cTarget = CheckCollider(targetMovement.position, -1f, 15f);
                                cStick = CheckCollider(stickman.torso.position, 1f, 15f);
                            }
                            else if (direct == 1)
                            {
                                cTarget = CheckCollider(targetMovement.position, 1f, 15f);
                                cStick = CheckCollider(stickman.torso.position, -1f, 15f);
                            }
                            if (cTarget != null && cStick != null)
                            {
                                pathFinding = cTarget == cStick;
                            }
                            else
                            {
                                pathFinding = false;
                            }

                            if (pathFinding)
                            {
                                // To get around the platform it tries left first, then right, then
                                // the facing side, for 1.2 s. The hole check reaches 6 toward the
                                // target's level: 6 when the target is above, -6 when below.
                                bool rightCheck = stickman.CheckHoleAll(1f, 6 * -direct, 2.5f);
                                bool leftCheck = stickman.CheckHoleAll(-1, 6 * -direct, 2.5f);
                                unusualMove = 1.2f;
                                if (leftCheck)
                                {
                                    uMove = -1;
                                }
                                else if (rightCheck)
                                {
                                    uMove = 1;
                                }
                                else
                                {
                                    uMove = movement.lookSide;
                                }

                            }
                            //if the targeted player is dropping down a hole, wait
                            else if (targetMovement.CompareTag("Stickman") && _targetStickman.CheckHoleAll(0, 20f, 0f) && _targetStickman.movement.goingDown)
                            {
                                movement.Standing();
                            }
                            else if (targetMovement.CompareTag("Stickman"))
                            {
                                //Attacking Stickman, decide to keep distance or not
                                float range = stickScore >= 0 ? weaponAttackRange : keepRange;
                                float moveDecide = keepDistanceCheck(range);
                                sideDir = Mathf.Sign(targetMovement.position.x - stickman.torso.position.x);

                                if (moveDecide == 1)
                                {
                                    movement.Move(sideDir);
                                }
                                else if (moveDecide == -1)
                                {
                                    // Backs away only when no hole within 20 and no wall lie
                                    // behind. If the target is in its non-weapon attack, it also
                                    // jumps.
                                    if (!stickman.CheckHoleAll(-sideDir, 20, lookDown) && !stickman.CheckWallAhead(-sideDir, lookDown))
                                    {
                                        movement.Move(-sideDir);

                                        if (_targetStickman.movement.nonWeaponAttack)
                                        {
                                            movement.Jump();
                                        }
                                    }
                                    else
                                    {

                                        // Cornered within 7.5 units, it jumps and forces a 1.5 s
                                        // move toward the target to get past. Farther away, it
                                        // holds still.
                                        if (Vector3.Distance(targetMovement.position, stickman.torso.position) > 7.5f)
                                        {
                                            movement.Standing();
                                        }
                                        else
                                        {
                                            movement.Jump();
                                            unusualMove = 1.5f;
                                            uMove = sideDir;
                                        }

                                    }

                                }
                                else
                                {
                                    movement.Standing();
                                }
                            }
                            //seperate
                            else
                            {
                                // Non-stickman targets, such as weapon pickups, are approached
                                // directly with no spacing.
                                sideDir = Mathf.Sign(targetMovement.position.x - stickman.torso.position.x);
                                movement.Move(sideDir);
                            }
                        }

                        //try to jump over holes(not hole + : jump if there is one) if NOT weapon running or other weaponjump
                        bool tryJump = HoleJumpOrNot(sideDir);//if  Down sick edge false ,if Up stick edge ture

                        bool wallJump = checkWallBetween();
                        if (tryJump || wallJump)
                        {
                            if (holeCheck)
                            {
                                movement.Jump();//add force when it reach the point and before meet a hole or a wall
                            }
                        }
                    }
                    break;
                // Here targetMovement is the danger collider: it drops down if the danger is
                // above, and jumps otherwise.
                case AI_MOVEMENT_STATE.EVADE:
                    {
                        stickman.stickngu.SetActive(false);
                        if (targetMovement != null)
                        {
                            if (targetMovement.position.y > stickman.torso.position.y)
                            {
                                movement.Down();
                            }
                            else
                            {
                                movement.Jump();
                            }
                        }
                    }
                    break;
                case AI_MOVEMENT_STATE.PATROL:
                    {
                        stickman.stickngu.SetActive(false);
                        // At a wall or hole it usually stands and shows stickthuoc. Only a
                        // 3-in-1000 roll per frame reverses direction, about 333 frames on
                        // average.
                        if (stickman.CheckWallAhead(patrolMove, lookDown) || stickman.CheckHoleAll(patrolMove, 6, lookDown))
                        {
                            int roll = Random.Range(0, 1000);
                            if (roll < 997)
                            {
                                stickman.stickthuoc.SetActive(true);
                                movement.Standing();
                                break;
                            }
                            else
                            {
                                patrolMove = -patrolMove;
                                stickman.stickthuoc.SetActive(false);
                            }
                        }
                        movement.Move(patrolMove);
                    }
                    break;
            }

        }
        //Check to move around enemy to attack it's back
        public void ChangeAttackSide()
        {
            // Forces a 1.5 s move toward the target's x position, which can carry it past to the
            // other side.
            unusualMove = 1.5f;
            uMove = Mathf.Sign(targetMovement.position.x - stickman.torso.position.x);
        }
        /// <summary>
        /// Returns -1 (back off) below 90% of range, 1 (approach) above 110%, and 0 inside the
        /// band.
        /// </summary>
        float keepDistanceCheck(float range)
        {
            float distance = Vector3.Distance(targetMovement.position, stickman.torso.position);
            if (distance < range * 0.9f)
            {
                return -1;
            }
            else if (distance > 1.1f * range)
            {
                return 1;
            }
            else return 0;
        }
        /// <summary>
        /// Returns the sign of this stickman's offset from the target if some ally on the same side
        /// is closer to the target. Example: target x 0, self x 6, ally x 3 gives 1. Its own entry
        /// never counts because the comparison is strict.
        /// </summary>
        int checkBehind()
        {
            if (GameplayController.instance == null)
            {
                return 0;
            }
            List<float> playerList = new List<float>();
            foreach (var s in GameplayController.instance.players)
            {
                if (s.allyFlag == stickman.allyFlag)
                {
                    playerList.Add(s.hip.position.x - targetMovement.position.x);
                }
            }
            float dirList = stickman.hip.position.x - targetMovement.position.x;
            foreach (var i in playerList)
            {
                if (dirList * i > 0 && Mathf.Abs(dirList) > Mathf.Abs(i))
                {
                    return (int)Mathf.Sign(dirList);
                }
            }
            return 0;
        }
        /// <summary>
        /// Priority order: not alert does nothing; no living target means IDLE; danger nearby means
        /// EVADE; unarmed means seek a weapon, or the target if none is found; armed means the
        /// target.
        /// </summary>
        void DecideNextMove()
        {
            if (!readyAttack)
            {
                return;
            }
            Transform dangerTarget = null;

            //target die
            if (_targetStickman == null || (_targetStickman != null && !_targetStickman.isAlive))
            {
                moveState = AI_MOVEMENT_STATE.IDLE;
            }
            else
            {
                dangerTarget = GetDangerNearBy(checkDangerRange);
                if (dangerTarget != null)
                {
                    targetMovement = dangerTarget;
                    moveState = AI_MOVEMENT_STATE.EVADE;
                }
                else if (!stickman.HasWeapon)
                {
                    dangerTarget = GetWeaponTarget();
                    if (dangerTarget != null)
                    {
                        targetMovement = dangerTarget;
                    }
                    else
                    {
                        targetMovement = _targetStickman.torso;
                    }

                    moveState = AI_MOVEMENT_STATE.TO_TARGET;
                }
                else
                {
                    targetMovement = _targetStickman.torso;
                    moveState = AI_MOVEMENT_STATE.TO_TARGET;
                }
            }
        }

        #endregion
        #region Calculating Score
        /// <summary>
        /// At difficulty 0, moveForce is scaled by 0.7 and jumpForce by 0.8. At difficulty 3 they
        /// become 1.0 and 0.95, keepRange gains 3, burstDelay gains 0.3 s and checkDangerRange
        /// gains 3. Values are multiplied in place, so each call compounds.
        /// </summary>
        void InitAI(int difficulty)
        {
            movement.moveForce = movement.moveForce * (0.7f + diffculty * 0.1f);
            movement.jumpForce = movement.jumpForce * (0.8f + diffculty * 0.05f);
            keepRange += diffculty;
            burstDelay += diffculty * 0.1f;
            //range to check danger
            checkDangerRange += diffculty;

        }
        /// <summary>
        /// Sums signed terms: aim, height, damage, health and both cooldowns. Example: own attack
        /// ready (+5), target not in its non-weapon attack (-0.5), being aimed at (-2.5), equal
        /// height, equal damage and lower health (-0.5) gives 1.5.
        /// </summary>
        float CalculateScore(Stickman s)
        {
            stickScore = 0;

            //im point at
            var enemyAngle = Vector3.Angle(-s.Holder.transform.up, stickman.torso.position - s.Holder.holdTransform.position);
            // Measures the angle between the enemy holder's down axis and the direction to this
            // stickman. Under 60 degrees counts as being aimed at.
            if (enemyAngle < 60)
            {
                stickScore -= pointAtScore;
            }
            else
            {
                stickScore += pointAtScore;
            }

            //height advantage           
            if (s.torso.position.y - stickman.torso.position.y > jumpOffset * 0.5f)
            {
                stickScore -= yCordinateScore;
            }
            else if (stickman.torso.position.y - s.torso.position.y > jumpOffset * 0.5f)
            {
                stickScore += yCordinateScore;
            }

            //weaapon potential
            int myDps = stickman.HasWeapon ? stickman.Holder.CurrentWeapon.damage : stickman.unarmedAttackDamage;
            // Compares per-hit damage, not damage over time: weapon damage if armed, otherwise
            // unarmed damage.
            int targetDps = s.HasWeapon ? s.Holder.CurrentWeapon.damage : s.unarmedAttackDamage;
            if (myDps > targetDps)
            {
                stickScore += weaponScore;
            }
            else if (myDps < targetDps)
            {
                stickScore -= weaponScore;
            }

            //health
            if (stickman.currentHealth < s.currentHealth)
            {
                stickScore -= healthScore;
            }
            else if (stickman.currentHealth > s.currentHealth)
            {
                stickScore += healthScore;
            }

            //cooldown
            if (s.movement.nonWeaponAttack)
            {
                //has cooldown
                stickScore += enemyCooldownAttackScore;
            }
            else
            {
                stickScore -= enemyCooldownAttackScore;
            }

            if (attackCooldownTime > 0)
            {
                stickScore -= myCooldownAttackScore;
            }
            else
            {
                stickScore += myCooldownAttackScore;
            }

            return stickScore;
        }
        #endregion
    }
}
