using UnityEngine;

/// <summary>
/// Short-lived effects (dust, jump, hit), shown only while particles are on in the options.
/// </summary>
public class GameParticlesManager : MonoBehaviour
{
    public static GameParticlesManager instance;

    public GameObject runParticle;
    public GameObject jumpParticle;
    public GameObject hitParticle;
    public float lifeTime = 1f;

    void Awake()
    {
        instance = this;
    }

    GameObject Show(GameObject prefab, Vector3 position, float angle)
    {
        if (!GameConfig.instance.Particles)
            return null;
        GameObject obj = Instantiate(prefab, position, Quaternion.Euler(0, 0, angle));
        Destroy(obj, lifeTime);
        return obj;
    }

    public void ShowRunParticle(Vector3 position)
    {
        Show(runParticle, position, 0);
    }

    public void ShowJumpParticle(Vector3 position, float angle = 0)
    {
        Show(jumpParticle, position, angle);
    }

    // The hit takes the colour of the fighter that was hit.
    public void ShowHitParticle(Vector3 position, float angle, Color color)
    {
        GameObject obj = Show(hitParticle, position, angle);
        if (obj == null)
            return;
        foreach (SpriteRenderer sr in obj.GetComponentsInChildren<SpriteRenderer>())
        {
            sr.color = color;
        }
    }
}
