using UnityEngine;
/// <summary>
/// A weapon lying loose or held by a fighter. It fires along its -up axis (the recoil pushes along
/// +up); a melee weapon hurts by touching enemy parts while its owner swings.
/// </summary>
public class Weapon : MonoBehaviour {
    public WEAPON_TYPE type;
    public int damage = 10;
    public float attackDelay = 0.5f;
    public float preferedRange = 10f;
    public float recoilForce;
    public int currentNumRounds = 10;
    public float shootRange = 60f;
    public Rigidbody rigidBody;
    public Stickman owner;
    public Stickman delayedPickStick;
    public GameObject attackEffect;
    public AudioSource audioSource;
    public AudioClip attackSound;
    public bool HasOwner{
        get{return owner != null;}
    }

    void FixedUpdate () {
        FollowHolder();
    }
    public void FollowHolder(){
        if (!HasOwner){
            return;
        }
        var hold = owner.Holder.holdTransform;
        transform.position = hold.position;
        transform.rotation = hold.rotation;
        rigidBody.velocity = Vector3.zero;
    }
    /// <summary>
    /// A held weapon destroyed by a hazard leaves its owner unarmed.
    /// </summary>
    void OnDestroy(){
        if (HasOwner){
            owner.Holder.DropWeapon();
        }
    }
    void ClearDelayedPick(){
        delayedPickStick = null;
    }

    /// <summary>
    /// Ranged only: spends a round and hits the first enemy part along the aim.
    /// </summary>
    public void Attack(){
        if (type != WEAPON_TYPE.RANGED || !HasOwner || currentNumRounds <= 0){
            return;
        }
        currentNumRounds--;
        FollowHolder();
        PlayAttackSound();
        attackEffect.SetActive(true);
        Shoot(owner, transform.position, -transform.up, shootRange, (int)(damage * owner.hitMultiplier));
    }
    public void StopAttack(){
        if (attackEffect != null){
            attackEffect.SetActive(false);
        }
    }
    public void PlayAttackSound(){
        audioSource.volume = GameConfig.instance.Sound * GameConfig.instance.SoundMultiplier;
        audioSource.PlayOneShot(attackSound);
    }

    /// <summary>
    /// Hit-scan used by guns and hero shots: the nearest living enemy part along the ray takes
    /// a DirectHit; allies and the shooter are passed through, the ground stops the shot.
    /// </summary>
    public static void Shoot(Stickman shooter, Vector3 origin, Vector3 direction, float range, int damage){
        direction.z = 0;
        direction.Normalize();
        var hits = Physics.RaycastAll(origin, direction, range);
        System.Array.Sort(hits, (a, b) => a.distance.CompareTo(b.distance));
        foreach (var hit in hits){
            var sp = hit.collider.GetComponent<StickmanPart>();
            if (sp != null){
                if (sp.stickman == shooter || !sp.stickman.isAlive || sp.stickman.allyFlag == shooter.allyFlag){
                    continue;
                }
                sp.DirectHit(hit.point, direction, damage, shooter);
                return;
            }
            if (((1 << hit.collider.gameObject.layer) & shooter.groundLayerMask.value) != 0){
                return;
            }
        }
    }

    void OnTriggerEnter(Collider other){
        Touch(other.GetComponent<StickmanPart>(), other.transform.position);
    }
    void OnCollisionEnter(Collision collision){
        Touch(collision.gameObject.GetComponent<StickmanPart>(), collision.contacts[0].point);
    }
    /// <summary>
    /// Loose: an unarmed living fighter picks it up. Held melee: an enemy part touched during
    /// the owner's swing is hit.
    /// </summary>
    void Touch(StickmanPart sp, Vector3 point){
        if (sp == null || sp.stickman == null){
            return;
        }
        var s = sp.stickman;
        if (!HasOwner){
            if (s.isAlive && !s.HasWeapon && s != delayedPickStick && !s.movement.freeze){
                s.Holder.PickUp(this);
            }
            return;
        }
        if (type != WEAPON_TYPE.MELEE || s == owner || !owner.movement.nonWeaponAttack){
            return;
        }
        if (!s.isAlive || s.allyFlag == owner.allyFlag || s.delayHit){
            return;
        }
        // As with fists, a block stops the hit when the two fighters face each other.
        if (s.movement.blocking && s.movement.lookSide * owner.movement.lookSide < 0){
            return;
        }
        var dir = new Vector3(s.torso.position.x - owner.torso.position.x, 0, 0).normalized;
        dir.y = -0.5f;
        sp.DirectHit(point, dir, (int)(damage * owner.hitMultiplier), owner);
        sp.DelayMoreHit();
        owner.hitMultiplier = 1f;
        owner.x2Effect.SetActive(false);
        owner.x2Effect1.SetActive(false);
    }
}
