// Stand-ins for the Unity Standard Assets that the scripts name: CombineChildren and
// SepiaToneEffect only render (plain here); SmoothLookAt turns its camera toward the target.
using UnityEngine;

public class CombineChildren : MonoBehaviour { }

public class SepiaToneEffect : MonoBehaviour { }

public class SmoothLookAt : MonoBehaviour
{
	public Transform target;
	public float damping = 6.0f;
	public bool smooth = true;

	void LateUpdate()
	{
		if (target == null) return;
		Quaternion look = Quaternion.LookRotation(target.position - transform.position);
		transform.rotation = smooth ? Quaternion.Slerp(transform.rotation, look, Time.deltaTime * damping) : look;
	}
}
