/*
 * Represents one body part of a fighter. It caches its rigidbody and collider, tints its sprites,
 * and, while onAttackState is set, turns collisions with enemy parts into damage, hit particles
 * and push-back through the owner's StickmanMovement. A hit flash fades each frame from the hit
 * colour back to the first colour ever set. While touching another fighter's or weapon's body,
 * collision with that collider is switched off for half a second at a time.
 */
using System.Collections;
using UnityEngine;
using TutorialThongMinhVaiLoz;
public class StickmanPart : MonoBehaviour {
    public Stickman stickman;
    [SerializeField]
    private SpriteRenderer[] sprRend; 
    private Collider _partCollider;
    private Rigidbody _rBody;
    public Rigidbody RBody{
        get{return _rBody;}
    }
    public Collider PartCollider{ get {return _partCollider;} set {_partCollider = value;}  }
    void Awake () {
        _rBody = GetComponent<Rigidbody>();
        _partCollider = GetComponent<Collider>();
    }
    public bool canHit;
    public bool canGetHit;
    /// <summary>
    /// Only the first call records startColor, so later tints, including the fade itself, never
    /// change the colour a flash returns to.
    /// </summary>
    public void SetColor(Color c){
        foreach (var spr in sprRend){
            spr.color = c;
        }
        if (isColorStart){
            startColor = c;
            isColorStart = false;
        }
    }
    float tLerping;
    public bool onAttackState;
    Color startColor;
    bool isColorStart = true;
    void Update(){
        // Falls by 0.005 per frame, not per second. With slowTimeDuration 1, a flash lasts 200
        // frames, and the lerp goes from the hit colour back to startColor.
        if (tLerping > 0f){
            tLerping -= 0.005f;
            var c = Color.Lerp(startColor,stickman.hitColor,tLerping / GameTimeManager.instance.slowTimeDuration);
            SetColor(c);
        }
    }
    
    void OnCollisionEnter(Collision collision) {
        if (!onAttackState){
            return;
        }
        // Objects not tagged as fighters can only be supply boxes taking damage.
        if (!collision.gameObject.CompareTag("Stickman")){
            var supply = collision.gameObject.GetComponent<SupplyBox>();
            if (supply != null){
                supply.TakeDamage(stickman);
            }
            return;
        }
        var stickPart = collision.gameObject.GetComponent<StickmanPart>();
        if (stickPart == null){
            return;
        }
        if (stickman == null){
            return;
        }
        if (!stickman.FightingStance || !stickman.isAlive || !stickPart.stickman.isAlive || stickPart.stickman.allyFlag == stickman.allyFlag){
            return;
        }
        // A blocker facing the opposite way, such as 1 * -1 < 0, takes neither damage nor
        // push-back. Struck from behind, it is hit.
        if (stickPart.stickman.movement.blocking && stickPart.stickman.movement.lookSide *  stickman.movement.lookSide < 0){
            return;
        }
        var contact = collision.contacts[0].point;
        // Horizontal unit vector toward the target, then tilted down. A target to the right gives
        // (1, -0.5, 0).
        var dir = new Vector3(stickPart.transform.position.x - transform.position.x,0,0);
        dir.Normalize();
        dir.y = -0.5f;
        if (canHit && stickPart.canGetHit){
            // Damage is truncated after the multiplier, so 10 * 1.5 gives 15. The multiplier drops
            // back to 1 after this hit.
            stickPart.stickman.TakeDamage(stickman,(int)(stickman.unarmedAttackDamage * stickman.hitMultiplier),stickPart);
            stickman.hitMultiplier = 1f;
            stickman.x2Effect.SetActive(false);
            stickman.x2Effect1.SetActive(false);
            stickPart.DelayMoreHit();
            var hPos = collision.contacts[0].point + stickman.movement.lastAttackDir.normalized * 1.5f;
            float a = Vector3.Angle(stickman.movement.lastAttackDir, Vector3.right);
            if (a >180)
            {
                a -= 360;
            }
            a *= Mathf.Sign(Vector3.Cross (Vector3.right, stickman.movement.lastAttackDir).z);
            GameParticlesManager.instance.ShowHitParticle(hPos,a, stickPart.stickman.startColor);
        }
        // Push-back happens even when canHit or canGetHit stopped the damage.
        stickPart.PushBack(contact,dir);
    }
    public void ShowHit(){
        SetColor(stickman.hitColor);
        tLerping = GameTimeManager.instance.slowTimeDuration;
    }
    /// <summary>
    /// Marks the owning fighter for 0.12 s. DirectHit ignores hits in that window, but
    /// OnCollisionEnter does not check it.
    /// </summary>
    public void DelayMoreHit(){
        stickman.delayHit = true;
        Invoke("allowGetHit",.12f);
    }
    void allowGetHit(){
        stickman.delayHit = false;
    }
    public void DirectHit(Vector3 position,Vector3 direction,int damage,Stickman attacker){        
        if (stickman.delayHit){
            return;
        }
        if (!stickman.isAlive){
            return;
        }
        stickman.TakeDamage(attacker,damage,this);
        float a = Vector3.Angle(direction, Vector3.right);
        if (a >180)
        {
            a -= 360;
        }
        a *= Mathf.Sign(Vector3.Cross (Vector3.right, direction).z);
        GameParticlesManager.instance.ShowHitParticle(position, a,stickman.startColor);
        PushBack(position,direction);
    }
    public void PushBack(Vector3 position,Vector3 direction){
        stickman.movement.stickHitPushBack(position,direction,RBody);
    }
    void OnCollisionStay(Collision collision){
        var otherRigi = collision.rigidbody;
        if (otherRigi != null){
            if (otherRigi.gameObject.CompareTag("Stickman") || 
                otherRigi.gameObject.CompareTag("Weapon")){
                // Each physics step of contact starts another 0.5 s ignore on that collider pair.
                StartCoroutine(coroAntiThrough(collision.collider));
            }
        }
    }
    IEnumerator coroAntiThrough(Collider c){
        Physics.IgnoreCollision(PartCollider,c,true);
        yield return new WaitForSeconds(0.5f);
        // A destroyed collider compares equal to null, so re-enabling is skipped for it.
        if (c != null){
            Physics.IgnoreCollision(PartCollider,c,false);
        }
    }

    public void DestroyFixedJoint(FixedJoint fj,float time){
        StartCoroutine(destroyFXJ(fj,time));
    }
    IEnumerator destroyFXJ(FixedJoint fj,float time){
        yield return new WaitForSeconds(time);
        Destroy(fj);
    }
}
