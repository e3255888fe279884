/*
 * Keeps an ordered list of row transforms and stacks them top to bottom in Reposition. Each row
 * takes up the vertical extent of its own widgets.
 */
using UnityEngine;
using System.Collections.Generic;

//聊天列表: 按加入顺序从上往下排,每行按自身控件的高度
public class UIChatList : MonoBehaviour
{
    public List<Transform> children = new List<Transform>();

    //加到最下面
    public void addOneChildren(Transform child)
    {
        children.Add(child);
    }

    //插到最上面
    public void InsertOneChildren(Transform child)
    {
        children.Insert(0, child);
    }

    public void DeleteOneChildren(int index)
    {
        Transform child = children[index];
        children.RemoveAt(index);
        DestroyImmediate(child.gameObject, true);
    }

    public void ClearAllChildren()
    {
        children.Clear();
    }

    public int GetChildrenCount()
    {
        return children.Count;
    }

    public void Reposition()
    {
        // Rows destroyed elsewhere compare equal to null in Unity and are pruned before the
        // layout.
        children.RemoveAll(t => t == null);
        float y = 0f;
        for (int i = 0; i < children.Count; i++)
        {
            Transform child = children[i];
            float top = 0f;
            float bottom = 0f;
            bool bAny = false;
            foreach (UIWidget w in child.GetComponentsInChildren<UIWidget>())
            {
                // Example: a row whose widgets span y from 20 down to -30 is placed at y - 20, so
                // its top meets the cursor, and the cursor then drops by 50. A row with no widgets
                // keeps top and bottom at 0 and takes no space.
                Bounds b = w.CalculateBounds(child);
                top = bAny ? Mathf.Max(top, b.max.y) : b.max.y;
                bottom = bAny && bottom < b.min.y ? bottom : b.min.y;
                bAny = true;
            }
            Vector3 pos = child.localPosition;
            child.localPosition = new Vector3(pos.x, y - top, pos.z);
            y -= top - bottom;
        }
    }
}
