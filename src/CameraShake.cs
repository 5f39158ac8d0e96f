using UnityEngine;

namespace mycamshake
{
    /// <summary>
    /// Shakes the camera it sits on: a kick that decays to nothing. The offset is taken off in
    /// Update and put back in LateUpdate, so whatever moves the camera meanwhile sees it unshaken.
    /// </summary>
    public class CameraShake : MonoBehaviour
    {
        public static CameraShake instance;

        public float strength = 0.1f;
        public float decay = 10f;

        Vector3 offset;
        Vector3 applied;

        void Awake()
        {
            instance = this;
        }

        public void AddShake(Vector3 direction, float magnitude)
        {
            offset += direction.normalized * magnitude * strength;
        }

        void Update()
        {
            transform.position -= applied;
            applied = Vector3.zero;
        }

        void LateUpdate()
        {
            offset = Vector3.Lerp(offset, Vector3.zero, decay * Time.deltaTime);
            applied = offset;
            transform.position += applied;
        }
    }
}
