using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	private Transform mc;

	// Start is called before the first frame update
	void Start()
    {
        mc = Camera.main.transform;
    }

    /// <summary>
    /// Runs after movement so the object faces the same direction as the camera each frame.
    /// </summary>
    void LateUpdate() {
		transform.rotation = Quaternion.LookRotation(mc.forward);
    }
}
