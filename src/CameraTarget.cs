/*
 * Turns this object to face m_TargetOffset every frame, in edit mode as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraTarget : MonoBehaviour
{
	public Transform m_TargetOffset;

	void LateUpdate()
    {
		transform.LookAt(m_TargetOffset);
	}

}
