// Replacement for NGUI's UICenterOnChild (outside plug-in), written from the game's calls.
using UnityEngine;
using UnityEngine.StandIn;

[Plugin]
public class UICenterOnChild : MonoBehaviour
{
    // Scrolls the panel that holds this object so that its index-th child is in the middle.
    public void SetCenteredObject(int index)
    {
        if (index < 0 || index >= transform.childCount)
            return;
        Transform target = transform.GetChild(index);
        Transform panel = transform.parent;
        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            if (t.gameObject.GetComponents<UIDraggablePanel>().Length > 0)
            {
                panel = t;
                break;
            }
        }
        if (panel == null)
            return;
        Vector3 offset = panel.InverseTransformPoint(target.position);
        Vector3 p = panel.localPosition;
        SpringPanel.Begin(panel.gameObject, new Vector3(p.x - offset.x, p.y - offset.y, p.z), 8f);
    }
}
