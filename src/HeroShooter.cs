using UnityEngine;
/// <summary>
/// A hero's hand power (spider web, iron blast): one shot per swing along the fighter's last
/// attack direction, hitting like a gun.
/// </summary>
public class HeroShooter : MonoBehaviour {
    public Stickman stickman;
    public int damage = 10;
    public float range = 20f;
    public float coolDown = 0.2f;
    float nextShotTime;

    public void Shoot(){
        // The swing asks on every physics step of its last part, so only the first ask fires.
        if (Time.time < nextShotTime || !stickman.isAlive){
            return;
        }
        nextShotTime = Time.time + coolDown;
        var dir = stickman.movement.lastAttackDir;
        if (dir.sqrMagnitude < 0.0001f){
            dir = Vector3.right * stickman.movement.lookSide;
        }
        Weapon.Shoot(stickman, transform.position, dir, range, damage);
    }
}
