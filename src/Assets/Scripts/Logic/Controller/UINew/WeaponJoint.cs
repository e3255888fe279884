/*
 * Exposes a ribbon Transform as a public field for other components.
 */
using UnityEngine;

public class WeaponJoint : MonoBehaviour
{
    public Transform RibbonTransform;
}
