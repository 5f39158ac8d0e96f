using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// The fighter: health, team, markers, sounds and the ground and wall checks that movement and AI
/// read. When a GameplayController is in the scene it is told through OnStickmanHit(s),
/// HoldForContinue(s) (true keeps the player at 0 health for the endless continue),
/// OnStickmanDie(s) and CreateRandomWeapon(s).
/// </summary>
public class Stickman : MonoBehaviour {
    public delegate void StickmanAttack(Stickman s, Vector3 direction);
    public event StickmanAttack OnStickmaAttack;

    public StickmanMovement movement;
    public WeaponHolder Holder;
    public Grabber Grabber;
    public Transform torso;
    public Transform hip;
    public Transform head;
    public List<StickmanPart> listStickmanPart = new List<StickmanPart>();
    public bool isAlive = true;
    public int allyFlag;
    public bool isBot;
    public bool demo;
    public int heroID = -1;
    public int maxHealth = 100;
    public int currentHealth = 100;
    public Color startColor = Color.white;
    public Color hitColor = Color.red;
    public float hitMultiplier = 1f;
    public GameObject x2Effect;
    public GameObject x2Effect1;
    public int unarmedAttackDamage = 10;
    public bool delayHit;
    public bool FightingStance = true;
    public GameObject costumepack;
    public GameObject costumehero;
    public Transform dai;
    public GameObject stickngu;
    public GameObject stickthuoc;
    public GameObject stickchamthan;
    public HeroShooter spiderL;
    public HeroShooter spiderR;
    public HeroShooter ironmanL;
    public HeroShooter ironmanR;
    public LayerMask groundLayerMask;
    public float wallCheckDistance = 1.5f;
    public GameObject shieldEffect;
    public float shieldDuration = 5f;
    public bool shielded;
    [Header("Sound")]
    public AudioSource audioSource;
    public AudioClip jumpSound;
    public AudioClip stepSound;
    public AudioClip wolverineSound;
    float lastStepTime;

    public bool HasWeapon{
        get{return Holder.CurrentWeapon != null;}
    }
    public bool Grabbing{
        get{return Grabber.joint != null;}
    }
    /// <summary>
    /// Ground lies just below the hip: within the held height plus one unit.
    /// </summary>
    public bool isGrounded{
        get{
            return Physics.Raycast(hip.position, Vector3.down, movement.maintainHeight.desiredHeight + 1f, groundLayerMask);
        }
    }

    void Awake () {
        movement = GetComponent<StickmanMovement>();
        Holder.stickman = this;
        listStickmanPart.AddRange(GetComponentsInChildren<StickmanPart>());
        foreach (var sp in listStickmanPart){
            sp.stickman = this;
        }
        foreach (var h in new HeroShooter[]{spiderL, spiderR, ironmanL, ironmanR}){
            h.stickman = this;
        }
    }
    void Start () {
        currentHealth = maxHealth;
    }

    public void SetColor(Color body, Color headColor){
        startColor = body;
        foreach (var sp in listStickmanPart){
            sp.SetColor(sp.transform == head ? headColor : body);
        }
    }

    /// <summary>
    /// 1 when a wall is within reach on the right, -1 on the left, else 0.
    /// </summary>
    public int NearWallOffset(){
        if (CheckWallAhead(1f, wallCheckDistance)){
            return 1;
        }
        if (CheckWallAhead(-1f, wallCheckDistance)){
            return -1;
        }
        return 0;
    }
    public bool CheckWallAhead(float side, float reach){
        return Physics.Raycast(hip.position, Vector3.right * Mathf.Sign(side), reach, groundLayerMask);
    }
    /// <summary>
    /// True when no ground lies within depth below the point ahead units to that side; a negative
    /// depth looks up instead.
    /// </summary>
    public bool CheckHoleAll(float side, float depth, float ahead){
        var point = hip.position + Vector3.right * side * ahead;
        var dir = depth >= 0 ? Vector3.down : Vector3.up;
        return !Physics.Raycast(point, dir, Mathf.Abs(depth), groundLayerMask);
    }

    public void OnAttack(Vector3 direction){
        if (OnStickmaAttack != null){
            OnStickmaAttack(this, direction);
        }
    }

    public void TakeDamage(Stickman attacker, int damage, StickmanPart part){
        if (!isAlive || shielded){
            return;
        }
        currentHealth = Mathf.Max(0, currentHealth - damage);
        part.ShowHit();
        var gc = GameplayController.instance;
        if (gc != null){
            gc.OnStickmanHit(this);
        }
        if (currentHealth <= 0){
            // The endless mode may keep the player standing while the continue panel waits.
            if (gc != null && gc.HoldForContinue(this)){
                return;
            }
            Die();
        }
    }
    public void TakeFallDamage(){
        if (!isAlive){
            return;
        }
        currentHealth = 0;
        Die();
    }
    /// <summary>
    /// Goes limp: no control, no height keeping, the weapon dropped, then GameplayController is told.
    /// </summary>
    void Die(){
        isAlive = false;
        shielded = false;
        movement.onOutControl = true;
        movement.maintainHeight.enabled = false;
        movement.anima.IDLE();
        movement.StopAllCoroutines();
        movement.CancelInvoke();
        foreach (var sp in listStickmanPart){
            sp.onAttackState = false;
            sp.RBody.useGravity = true;
        }
        if (HasWeapon){
            Holder.DropWeapon();
        }
        stickngu.SetActive(false);
        stickthuoc.SetActive(false);
        if (GameplayController.instance != null){
            GameplayController.instance.OnStickmanDie(this);
        }
    }

    public void Heal(){
        currentHealth = maxHealth;
    }
    public void Shield(){
        shielded = true;
        shieldEffect.SetActive(true);
        CancelInvoke("EndShield");
        Invoke("EndShield", shieldDuration);
    }
    void EndShield(){
        shielded = false;
        shieldEffect.SetActive(false);
    }
    /// <summary>
    /// The next hit deals double; the hit that lands clears it.
    /// </summary>
    public void BuffHit(){
        hitMultiplier = 2f;
        x2Effect.SetActive(true);
        x2Effect1.SetActive(true);
    }
    public void WeaponPickup(){
        if (GameplayController.instance != null){
            GameplayController.instance.CreateRandomWeapon(this);
        }
    }

    public void HidePlayer(){
        dai.gameObject.SetActive(false);
    }
    public void SetChamThan(){
        stickngu.SetActive(false);
        stickchamthan.SetActive(true);
        CancelInvoke("HideChamThan");
        Invoke("HideChamThan", 1.5f);
    }
    void HideChamThan(){
        stickchamthan.SetActive(false);
    }

    public void PlayJumpSound(){
        PlaySound(jumpSound);
    }
    /// <summary>
    /// Every part touching the ground asks for a step, so steps are spaced by 0.2 s.
    /// </summary>
    public void PlayStepSound(){
        if (Time.time - lastStepTime < 0.2f){
            return;
        }
        lastStepTime = Time.time;
        PlaySound(stepSound);
    }
    public void PlayWolverineAttackSound(){
        PlaySound(wolverineSound);
    }
    void PlaySound(AudioClip clip){
        audioSource.volume = GameConfig.instance.Sound * GameConfig.instance.SoundMultiplier;
        audioSource.PlayOneShot(clip);
    }
}
