using UnityEngine;

/// <summary>
/// Attachment points assigned in the inspector. This class only holds the references.
/// </summary>
public class AvatarJoint : MonoBehaviour
{
	public Transform	m_HandTransform;
	public Transform	m_BackTransform;
	public Transform	m_WingTransform;
	public Transform	m_TailTransform;
}
