using UnityEngine;
/// <summary>
/// The fighter's hand slot; PickUp(weapon) arms the fighter (a new weapon is handed over the
/// same way). A held weapon is not parented: it follows holdTransform itself.
/// </summary>
public class WeaponHolder : MonoBehaviour {
    public Stickman stickman;
    public Transform holdTransform;
    public event System.Action<Weapon> OnPickupWeapon;
    public event System.Action OnDropWeapon;
    Weapon _currentWeapon;
    public Weapon CurrentWeapon{
        get{return _currentWeapon;}
    }

    public void PickUp(Weapon w){
        if (CurrentWeapon != null){
            DropWeapon();
        }
        _currentWeapon = w;
        w.owner = stickman;
        w.delayedPickStick = null;
        w.rigidBody.useGravity = false;
        w.FollowHolder();
        if (OnPickupWeapon != null){
            OnPickupWeapon(w);
        }
    }
    /// <summary>
    /// Lets the weapon fall loose; its last owner may not take it back for a second.
    /// </summary>
    public void DropWeapon(){
        var w = _currentWeapon;
        _currentWeapon = null;
        if (w != null){
            w.owner = null;
            w.delayedPickStick = stickman;
            w.Invoke("ClearDelayedPick", 1f);
            w.StopAttack();
            w.rigidBody.useGravity = true;
        }
        if (OnDropWeapon != null){
            OnDropWeapon();
        }
    }
    public void DestroyWeapon(){
        var w = _currentWeapon;
        DropWeapon();
        if (w != null){
            Destroy(w.gameObject);
        }
    }
}
