/*
 * Drives a ragdoll fighter by applying forces to its rigidbodies for running, jumping, melee and
 * ranged attacks, blocking, push-back, stun and freeze. The public input methods set state flags
 * and start coroutines. FixedUpdate advances the jump and block timers and clears the hip's x
 * velocity each physics step. The onOutControl flag is shared state: RemoveRagdollControl,
 * coroStun and Freeze set it, and while it is set most input methods and FixedUpdate return early
 * until RestoreRagdollControl, the end of a stun or DeFreeze clears it. Unarmed strikes alternate
 * limbs through attackIndex, and the running melee coroutine is kept in cAttackMeele so a new
 * strike stops it.
 */
using System.Collections;
using UnityEngine;
using mycamshake;
public class StickmanMovement : MonoBehaviour {
    public Stickman stickman;
    /// <summary>
    /// Move scales this by 10 and Time.deltaTime, so at a 0.02 s frame one call adds 2000 * 10 *
    /// 0.02 = 400 units of acceleration to the hip.
    /// </summary>
    public float moveForce     = 2000f;
    public float jumpForce     = 10f;
    public float attackForce   = 1000f;
    public float phaseTime     = 0.4f;
    public PartAnimationController anima;
    public AimTarget aimer;
    [SerializeField]
    private Rigidbody stickmanHip;
    [SerializeField]
    private Rigidbody stickmanNeck;
    [SerializeField]
    private Rigidbody stickmanHead;
    [SerializeField]
    private Rigidbody[] listRigs;    
    public bool standing;
    public bool jumping;
    public bool running;
    public bool crounching;
    public bool blocking;
    public bool nonWeaponAttack;
    public bool weaponAttack;
    /// <summary>
    /// True while either the melee coroutine or the ranged coroutine is running.
    /// </summary>
    public bool attacking{
        get{return nonWeaponAttack || weaponAttack;}
    }
    /// <summary>
    /// Seconds spent blocking. Block resets it to 0 and FixedUpdate adds to it only while blocking
    /// is set.
    /// </summary>
    private float blockPhaseTime;
    public StickmanMaintainHeight maintainHeight;
    public bool onOutControl;
    /// <summary>
    /// Facing: 1 is right and -1 is left. It starts at 1, so the assignment of 1 in Awake changes
    /// no joint limits. The authored limits stay until the first turn to the left.
    /// </summary>
    private int _look = 1;
    public int lookSide{
        get{return _look;}
        set{
            // Limits and costume scale are rewritten only on a change. If any of the four leg
            // joints is missing, the setter returns before storing the value, so _look keeps its
            // old side.
            if (_look != value){
                if (RightLeg == null ||
                    RightKnee == null ||
                    Leftleg == null ||
                    LeftKnee == null){
                    return;
                }
                // Mirrors the bend direction. Facing right, the knees bend over -90..0; after a
                // turn to -1 they bend over 0..90, and the hips swap -45..90 for -90..45.
                if (value > 0){
                    RightLeg.limits = new JointLimits(){min= -45f, max= 90f  };
                    RightKnee.limits  = new JointLimits(){min=-90f, max=  0f  };
                    Leftleg.limits = new JointLimits(){min= -45f, max= 90f  };
                    LeftKnee.limits = new JointLimits(){min=-90f, max=  0f  };   
                }else{
                    RightLeg.limits = new JointLimits(){min= -90f, max= 45f  };
                    RightKnee.limits  = new JointLimits(){min=  0f, max= 90f  };
                    Leftleg.limits = new JointLimits(){min= -90f, max= 45f  };
                    LeftKnee.limits = new JointLimits(){min=  0f, max= 90f  };                                
                }
                // Costume x scale takes the value itself, so -1 mirrors the sprites.
                stickman.costumepack.transform.localScale = new Vector3(value,1,1);
                stickman.costumehero.transform.localScale = new Vector3(value,1,1);
            }
            _look = value;
        }
    }
    public HingeJoint RightLeg;
    public HingeJoint RightKnee;
    public HingeJoint Leftleg;
    public HingeJoint LeftKnee;
    public HingeJoint RightElbow;
    public HingeJoint LeftElbow;
    /// <summary>
    /// Jump is refused while jumpTime is strictly between 0 and this value. Jump sets jumpTime to
    /// 0.1, so a repeat needs about 0.15 s of FixedUpdate time.
    /// </summary>
    private float jumpDelay = 0.25f;
    private float jumpTime;
    public AimTarget leftElbowAim;
    public AimTarget rightElbowAim;
    public AimTarget leftKneeAim;
    public AimTarget rightKneeAim;
    public StickmanPart LeftHandPart;
    public StickmanPart RightHandPart;
    public StickmanPart LeftKneePart;
    public StickmanPart RightKneePart;
    
    /// <summary>
    /// Reads only the hip's vertical velocity.
    /// </summary>
    public bool goingDown{get{
        return stickmanHip.velocity.y < 0;
    }}
    void Awake () {
        stickman = GetComponent<Stickman>();
        anima = GetComponent<PartAnimationController>();
        lookSide = 1;
    }
    Coroutine jumpCoroutine;
    int attackIndex = 0;
    /// <summary>
    /// Counts unarmed attacks, including AttackSame follow-ups, made while not grounded. Only an
    /// attack made on the ground resets it, not landing itself. Counts 0, 1 and 2 pass the check in
    /// Attack, so three airborne attacks go through and the fourth is refused.
    /// </summary>
    private int notGroundedCount;
    void FixedUpdate () {
        if (onOutControl){
            return;
        }
        // Height maintenance runs only on the ground, so coroJump's force is not fought while
        // airborne.
        if(stickman.isGrounded){
            maintainHeight.allowMaintain = true;
            // jumpTime starts at 0.1, so a jump ends only after about 0.4 s more. Zeroing it keeps
            // the 0..0.25 s jump cooldown from blocking the next jump.
            if (jumping && jumpTime > 0.5f){
                RecoverFromJump();
                jumpTime = 0;
                jumping = false;
            }
            if (onOutControl){
                RestoreRagdollControl();
            }
        }else{
            maintainHeight.allowMaintain = false;
        }
        if (blocking){
            blockPhaseTime += Time.deltaTime;
        }
        if (jumping){
            // Accumulates only while jumping, so jumpTime stays 0 between jumps. The hip's spin is
            // also cleared every step in the air.
            jumpTime += Time.deltaTime;
            stickmanHip.angularVelocity = Vector3.zero;
        }
        var lockSpeed = stickmanHip.velocity;
        lockSpeed.x = 0;
        stickmanHip.velocity = lockSpeed;
    }
    /// <summary>
    /// Returns if already standing, so the idle animation and velocity clear run once per stop. The
    /// x and z velocity of every body is cleared but y is kept, so a fall continues.
    /// </summary>
    public void Standing(){
        if (onOutControl){
            return;
        }
        if (standing){
            return;
        }
        foreach (var rig in listRigs){
            var locker = rig.velocity;
            locker.x = 0;
            locker.z = 0;
            rig.velocity = locker;
        }
        anima.IDLE();
        running = false;
        standing = true;
    }

    /// <summary>
    /// A side of 0 takes neither branch, leaving standing and the facing unchanged.
    /// </summary>
    public void Move(float side){
        if (onOutControl){
            return;
        }
        if (side  < 0){
            MoveLeft();
        }else if (side > 0){
            MoveRight();
        }
    }
    public void MoveRight(){
        if (onOutControl){
            return;
        }
        // Clearing standing lets the next Standing call run again.
        standing = false;
        lookSide = 1;
        Move();    
    }
    public void LookAtTarget(float side){
        // Mathf.Sign returns 1 for 0, so a side of 0 faces right. The int cast gives exactly 1 or
        // -1.
        lookSide = (int)Mathf.Sign(side);
    }
    public void MoveLeft(){
        if (onOutControl){
            return;
        }
        standing = false;
        lookSide = -1;
        Move();
    }
    void Move(){
        if (onOutControl){
            return;
        }        
        // Any grab is released before moving.
        if (stickman.Grabbing){
            stickman.Grabber.DisJoint();
        }
        // Acceleration mode ignores the hip's mass. The push follows the facing set by the caller.
        stickmanHip.AddForce((Vector3.right * moveForce * lookSide) * 10f * Time.deltaTime,ForceMode.Acceleration);
        anima.RUN();
    }
    /// <summary>
    /// Allowed when grounded or when NearWallOffset is non-zero. A wall jump may repeat while
    /// already jumping, but a ground jump may not.
    /// </summary>
    public void Jump(){
        if (onOutControl){
            return;
        }
        if (jumpTime > 0 && jumpTime < jumpDelay){
            return;
        }
        var w = stickman.NearWallOffset(); 
        if (stickman.isGrounded || w != 0){
            if (w == 0 && jumping){
                return;
            }
            stickman.PlayJumpSound();
            jumping = true;
            // Starting at 0.1 rather than 0 makes the cooldown check in Jump apply to the next
            // 0.15 s.
            jumpTime = 0.1f;
            if (stickman.Grabbing){
                stickman.Grabber.DisJoint();
            }
            maintainHeight.enabled = false;
            // Every body is brought to rest so the jump force starts from zero motion. Height
            // maintenance stays off until RecoverFromJump.
            foreach (var rig in listRigs){
                rig.velocity = Vector3.zero;
                rig.angularVelocity = Vector3.zero;
            }
            // A running jump push is stopped so two never overlap.
            if (jumpCoroutine != null){
                StopCoroutine(jumpCoroutine);
            }
            jumpCoroutine = StartCoroutine(coroJump(w));
            if (CameraShake.instance != null){
                CameraShake.instance.AddShake(Vector3.down,0.5f);
            }
            GameParticlesManager.instance.ShowJumpParticle(stickmanHip.transform.position - Vector3.up * 1.5f);
        }
    }
    /// <summary>
    /// Pushes for five physics steps. With jumpForce 10, hip and neck each get 5 upward per step.
    /// The hip also gets -x * 10 * offset * 1.25, which is 12.5 * offset, so an offset of 1 pushes
    /// left and 0 adds no sideways push.
    /// </summary>
    IEnumerator coroJump(int offset){
        for (int i = 0; i < 5; i++){
            stickmanHip.AddForce(Vector3.up * jumpForce * 0.5f ,ForceMode.Acceleration);
            stickmanNeck.AddForce(Vector3.up * jumpForce * 0.5f ,ForceMode.Acceleration);
            stickmanHip.AddForce( ((-Vector3.right) * jumpForce * offset) * 1.25f ,ForceMode.Acceleration);
            yield return new WaitForFixedUpdate();
        }        
    }
    /// <summary>
    /// Re-enables height maintenance and kicks the neck upward so the body rises back into its
    /// stance.
    /// </summary>
    public void RecoverFromJump(){
        maintainHeight.enabled = true;
        stickmanNeck.AddForce( Vector3.up * 250f, ForceMode.Impulse);
    }
    public void Down(){
        if (onOutControl){
            return;
        }
        // Pushes the hip down only when grounded.
        if (stickman.isGrounded){
            stickmanHip.AddForce(Vector3.down * 3000f, ForceMode.Acceleration);
        }
    }

    public Vector3 lastAttackDir;
    public void TouchAttack(Vector3 position){
        // The direction runs from the hip to the tapped point. aim drops z and only affects the
        // weapon aimer, and Attack normalises the direction itself.
        var direction = (position - stickmanHip.position);
        aim(direction.normalized);
        Attack(direction);
    }
    public void Attack(Vector3 direction){
        if (onOutControl){
            return;
        }
        direction = direction.normalized;
        // A ranged weapon fires through DoAttackWeapon. Every other case, armed melee or unarmed,
        // runs a limb strike through DoAttackMelee.
        if (stickman.HasWeapon && stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.RANGED){
            if (weaponAttack){
                return;
            }
            var w = stickman.Holder.CurrentWeapon;
            StopCoroutine("DoAttackNoWeapon");
            StartCoroutine(DoAttackWeapon(w,direction));
            stickman.OnAttack(direction);
        }else{
            if (nonWeaponAttack){
                return;
            }
            // The airborne limit described at notGroundedCount.
            if (notGroundedCount > 2 && !stickman.isGrounded){
                return;
            }
            lastAttackDir = direction;
            AimTarget attackTarget = null;
            // Melee weapons always strike with the right elbow at 1.5x. Unarmed strikes alternate
            // on attackIndex. Index 0 uses the left elbow, or the right knee when liftOffGround is
            // set; index 1 uses the right elbow, or the left knee. Elbows get 1.5x and knees 1.2x.
            if (stickman.HasWeapon && stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.MELEE){
                attackTarget = rightElbowAim;
                RightHandPart.onAttackState = true;
                direction *= 1.5f;
            }else{
                switch(attackIndex){
                    case 0:{
                        if (!maintainHeight.liftOffGround){
                            attackTarget = leftElbowAim;
                            LeftHandPart.onAttackState = true;
                            direction *= 1.5f;                            
                        }else{
                            attackTarget = rightKneeAim;
                            RightKneePart.onAttackState = true;
                            direction *= 1.2f;                              
                        }
                        break;
                    }
                    case 1:
                    default:{
                        if (!maintainHeight.liftOffGround){
                            attackTarget = rightElbowAim;
                            RightHandPart.onAttackState = true;
                            direction *= 1.5f;                                
                        }else{
                            attackTarget = leftKneeAim;
                            LeftKneePart.onAttackState = true;
                            direction *= 1.2f;                                                     
                        }
                        break;
                    }
                }
            }
            // Unarmed air strikes are scaled again, so an airborne punch direction has length 1.5
            // * 1.5 = 2.25.
            if (!stickman.isGrounded && !stickman.HasWeapon){
                direction *= 1.5f;
            }
            if (!stickman.isGrounded){
                notGroundedCount++;
            }else{
                notGroundedCount = 0;
            }
            // Becomes the strike's duration: the weapon's attackDelay, or 0.25 s unarmed.
            var attackDelay = stickman.HasWeapon ? stickman.Holder.CurrentWeapon.attackDelay : 0.25f;
            // Only one melee coroutine runs at a time. A stopped run skips its end-of-run reset,
            // and the new run clears the flags when it ends.
            if (cAttackMeele != null){
                StopCoroutine(cAttackMeele);
            }
            cAttackMeele = StartCoroutine(DoAttackMelee(attackTarget,direction,attackDelay,stickman.HasWeapon,attackIndex));
            // This hero ID gets two follow-up right-elbow strikes at 0.35 s and 0.7 s.
            if (stickman.heroID == 4){
                Invoke("AttackSame",0.35f);
                Invoke("AttackSame",0.7f);
            }
        }
        if (CameraShake.instance != null){
            CameraShake.instance.AddShake(Vector3.up + Vector3.right * lookSide,1f);
        }
        // Toggles 0, 1, 0 on every accepted attack, ranged ones included.
        attackIndex++;
        if (attackIndex >= 2){
            attackIndex = 0;
        }
    }
    /// <summary>
    /// Repeats a right-elbow strike along lastAttackDir and stores the scaled vector back. Two
    /// grounded follow-ups grow it from length 1 to 1.5 to 2.25. StickmanPart normalises it before
    /// use, so only the strike force grows.
    /// </summary>
    void AttackSame(){
        foreach (var rig in listRigs){
            rig.velocity = Vector3.zero;
            rig.angularVelocity = Vector3.zero;
        }        
        var attackTarget = rightElbowAim;
        RightHandPart.onAttackState = true;
        lastAttackDir *= 1.5f;
        if (!stickman.isGrounded && !stickman.HasWeapon){
            lastAttackDir *= 1.5f;
        }
        if (!stickman.isGrounded){
            notGroundedCount++;
        }else{
            notGroundedCount = 0;
        }
        var attackDelay = stickman.HasWeapon ? stickman.Holder.CurrentWeapon.attackDelay : 0.25f;
        if (cAttackMeele != null){
            StopCoroutine(cAttackMeele);
        }
        cAttackMeele = StartCoroutine(DoAttackMelee(attackTarget,lastAttackDir,attackDelay,stickman.HasWeapon,attackIndex));       
    }
    public float pushBackForce;
    Coroutine cAttackMeele;
    /// <summary>
    /// Runs each physics step until duration. The hip is pushed along direction for the first 10
    /// steps. The limb end is pulled back for two steps, then driven along direction until 0.225 s,
    /// then its aim is reset. At a 0.02 s step and 0.25 s duration that is about 2 wind-up steps,
    /// 10 strike steps and 1 reset step. Force scales with the unnormalised direction length.
    /// </summary>
    IEnumerator DoAttackMelee(AimTarget rAttack,Vector3 direction,float duration,bool isWeapon,int index){
        nonWeaponAttack = true;        
        var pa = rAttack.GetComponent<PartAnimation>();
        if (pa != null){
            pa.pauseAnimation();
        }
        var timeRun = 0f;
        var forceCount = 0;
        LookAtTarget(direction.x);
        rAttack.setTarget(direction);
        // For heroes 1 and 3, unarmed and player-controlled, a knee strike also aims the elbow
        // chosen by index.
        if (rAttack != rightElbowAim && rAttack != leftElbowAim && 
            !stickman.HasWeapon && !stickman.isBot && !stickman.demo){
            if (stickman.heroID == 1 || stickman.heroID == 3){
                if (index == 0){
                    leftElbowAim.setTarget(direction);
                }else{
                    rightElbowAim.setTarget(direction);
                }
            }
        }
        if (stickman.HasWeapon && stickman.Holder.CurrentWeapon.type == WEAPON_TYPE.MELEE){
            stickman.Holder.CurrentWeapon.PlayAttackSound();
        }else if (!stickman.isBot && !stickman.HasWeapon && stickman.heroID == 6){
            stickman.PlayWolverineAttackSound();
        }
        bool showpar = false;
        while (timeRun < duration){
            if (forceCount < 10){
                forceCount++;
                stickmanHip.AddForce(direction * attackForce,ForceMode.Force);
            }
            var multiplier = isWeapon ? 1.25f : 1.0f;
            if (timeRun < Time.fixedDeltaTime * 2){
                rAttack.rigidbody.AddForceAtPosition(-direction * attackForce * multiplier,rAttack.endPosition.position,ForceMode.Force);
                rAttack.setTarget(Vector3.right * lookSide);
            }else if (timeRun < 0.225f){
                rAttack.rigidbody.AddForceAtPosition(direction * attackForce * multiplier,rAttack.endPosition.position,ForceMode.Force);
                rAttack.setTarget(direction);                                
            }else{
                // Runs on every step after 0.225 s, so longer durations call Shoot once per
                // remaining step.
                if (!stickman.HasWeapon && !stickman.isBot && !stickman.demo){
                    if (stickman.heroID == 1){
                        if (index == 0){
                            stickman.spiderL.Shoot();
                        }else{
                            stickman.spiderR.Shoot();
                        }
                    }else if (stickman.heroID == 3){
                        if (index == 0){
                            stickman.ironmanL.Shoot();
                        }else{
                            stickman.ironmanR.Shoot();
                        }
                    }
                    leftElbowAim.reset();
                    rightElbowAim.reset();
                }
                rAttack.reset();
                
            }
            if (!showpar && timeRun > 0.2f){
                showpar = true;
                // Vector3.Angle gives 0..180. The sign of z in right × direction makes it negative
                // below the x axis, so (1,-1,0) gives -45.
                float a = Vector3.Angle(direction, Vector3.right);
                if (a >180)
                {
                    a -= 360;
                }
                a *= Mathf.Sign(Vector3.Cross (Vector3.right, direction).z);
                GameParticlesManager.instance.ShowJumpParticle(rAttack.startPosition.position,a);
            }
            timeRun += Time.fixedDeltaTime;
            yield return new WaitForFixedUpdate();
        }
        // All four limbs are cleared, not only the one that struck.
        LeftHandPart.onAttackState = false;
        RightHandPart.onAttackState = false;
        LeftKneePart.onAttackState = false;
        RightKneePart.onAttackState = false;
        if (pa != null){
            pa.resumeAnimation();
        }            
        foreach (var rig in listRigs){
            // Keeps 12% of each body's velocity to damp the lunge after the strike.
            rig.velocity *= 0.12f;
        }
        nonWeaponAttack = false;
    }
    
    IEnumerator DoAttackWeapon(Weapon w,Vector3 direction){
        weaponAttack = true;
        w.Attack();
        // The weapon gets a fixed impulse of 15 along its up axis whenever it has any recoil. The
        // hip gets the full recoilForce.
        var wrecoil = w.recoilForce > 0f ? 15f : 0f;
        w.rigidBody.AddForce(w.transform.up * wrecoil,ForceMode.Impulse);
        stickmanHip.AddForce(w.transform.up * w.recoilForce,ForceMode.Impulse);
        // An empty weapon is destroyed at once, yet the wait below still uses its attackDelay
        // before ranged attacks are allowed again.
        if (w.currentNumRounds <= 0){
            stickman.Holder.DestroyWeapon();
        }
        yield return new WaitForSeconds(w.attackDelay);
        // Any raised hit multiplier and its x2 effects end once the shot's delay has passed.
        stickman.hitMultiplier = 1f;
        stickman.x2Effect.SetActive(false);
        stickman.x2Effect1.SetActive(false);
        weaponAttack = false;
    }
    public void StopAttack(){
        if (stickman.HasWeapon){
            stickman.Holder.CurrentWeapon.StopAttack();
        }
    }
    public void Block(){
        if (onOutControl){
            return;
        }
        // Blocking is only for unarmed fighters. An existing block keeps its timer rather than
        // restarting it.
        if (stickman.HasWeapon){
            return;
        }
        if (blocking){
            return;
        }
        blocking = true;
        blockPhaseTime = 0;
    }
    /// <summary>
    /// Ignored while out of control, so a block held when control is lost stays on.
    /// </summary>
    public void EndBlock(){
        if (onOutControl){
            return;
        }        
        blocking = false;
    }

    Coroutine cStun;
    float stunHeight;
    Coroutine cPushBack;
    public void stickHitPushBack(Vector3 position,Vector3 direction,Rigidbody rb){
        // An uncontrolled fighter gets no push-back, and the running one that gives control back
        // is left to end; otherwise it is stopped by its reference, so push-backs never stack.
        if (onOutControl){
            return;
        }
        if (cPushBack != null){
            StopCoroutine(cPushBack);
        }
        cPushBack = StartCoroutine(coroPushBack(position,direction,rb));
    }
    /// <summary>
    /// Takes control away, then pushes with one impulse at 5% of pushBackForce and ten steps of
    /// force: 45% on the struck body and 55% on the head. With pushBackForce 100 that is an impulse
    /// of 5, then 45 and 55 per step. Control returns after the sixth step if still alive, and the
    /// last four steps keep pushing.
    /// </summary>
    IEnumerator coroPushBack(Vector3 position,Vector3 direction,Rigidbody rb){
        if (!onOutControl){
            RemoveRagdollControl();
            rb.AddForceAtPosition(direction.normalized * pushBackForce * 0.05f ,position,ForceMode.Impulse);
            for (int i = 0; i < 10; i++){
                rb.AddForceAtPosition(direction.normalized * pushBackForce * 0.45f,position,ForceMode.Force);
                stickmanHead.AddForce(direction.normalized * pushBackForce * 0.55f,ForceMode.Force);
                yield return new WaitForFixedUpdate();
                if (i == 5 && stickman.isAlive){
                    RestoreRagdollControl();
                }
            }
        }
        yield return null;
    }
    /// <summary>
    /// Five physics steps of acceleration along direction on one body.
    /// </summary>
    IEnumerator coroRecoil(float force,Vector3 direction,Rigidbody rb){
        for (int i = 0; i < 5; i++){
            rb.AddForce(direction.normalized * force,ForceMode.Acceleration);
            yield return new WaitForFixedUpdate();
        }
    }
    
    /// <summary>
    /// Dead fighters are left as they are. Gravity is switched off so the push moves the body
    /// without it dropping.
    /// </summary>
    public void RemoveRagdollControl(){
        if (!stickman.isAlive){
            return;
        }
        foreach(var rig in listRigs){
            rig.velocity = Vector3.zero;
            rig.useGravity = false;
        }
        onOutControl = true;
        maintainHeight.enabled = false;
    }
    public void RestoreRagdollControl(){
        // Clears onOutControl whatever set it, turns gravity back on, and lifts the neck.
        onOutControl = false;
        maintainHeight.enabled = true;
        stickmanNeck.AddForce(Vector3.up * 250,ForceMode.Impulse);
        foreach(var rig in listRigs){
            rig.useGravity = true;
        }        
    }
    public void Stun(float duration){
        if (cStun != null){
            StopCoroutine(cStun);
            // The stopped stun never put the height back, so it goes back before the next saves it.
            maintainHeight.desiredHeight = stunHeight;
        }
        cStun = StartCoroutine(coroStun(duration));
    }
    /// <summary>
    /// Setting desiredHeight to 0 lets the body sink for the stun. If the fighter dies meanwhile,
    /// neither the height nor control is restored.
    /// </summary>
    IEnumerator coroStun(float duration){
        onOutControl = true;
        stunHeight = maintainHeight.desiredHeight;
        maintainHeight.desiredHeight = 0;
        yield return new WaitForSeconds(duration);
        if (stickman.isAlive){
            maintainHeight.desiredHeight = stunHeight;
            onOutControl = false;
        }
    }
    public bool freeze;
    /// <summary>
    /// Makes every body kinematic and disables every part collider. A held weapon is made kinematic
    /// and parented to the holder so it moves with it.
    /// </summary>
    public void Freeze(){
        onOutControl = true;
        freeze = true;
        foreach(var rig in listRigs){
            rig.isKinematic = true;
        }
        foreach(var sp in stickman.listStickmanPart){
            sp.PartCollider.enabled = false;
        }
        if (stickman.HasWeapon){
            stickman.Holder.CurrentWeapon.rigidBody.isKinematic = true;
            stickman.Holder.CurrentWeapon.transform.parent = stickman.Holder.transform;
        }
    }
    /// <summary>
    /// Reverses Freeze. The weapon is left unparented at the scene root.
    /// </summary>
    public void DeFreeze(){
        onOutControl = false;
        freeze = false;
        foreach(var rig in listRigs){
            rig.isKinematic = false;
        }
        foreach(var sp in stickman.listStickmanPart){
            sp.PartCollider.enabled = true;
        }
        if (stickman.HasWeapon){
            stickman.Holder.CurrentWeapon.rigidBody.isKinematic = false;
            stickman.Holder.CurrentWeapon.transform.parent = null;
        }
    }
    /// <summary>
    /// Only aims when armed. The 2D target is placed at z = 0.
    /// </summary>
    public void aim(Vector2 target){
        if (stickman.HasWeapon){
            aimer.setTarget(new Vector3(target.x,target.y,0));
        }
    }
}
