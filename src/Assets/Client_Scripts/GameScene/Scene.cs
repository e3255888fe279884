/*
 * Base class for each game scene. Create finds or makes the root "Scene" object, Destroy removes
 * it at once, and CharacterBorn strips a character's CharController so that subclasses can attach
 * their own controller.
 */
using UnityEngine;

public class Scene
{
    protected GameObject m_SceneObject = null;

    private static string s_strSceneNode = "Scene";

    public virtual void Create()
    {
        m_SceneObject = GameObject.Find(s_strSceneNode);

        if (m_SceneObject == null)
            m_SceneObject = new GameObject(s_strSceneNode);
    }

    public virtual void Update()
    {

    }

    public virtual void Destroy()
    {
        if (m_SceneObject != null)
            UnityEngine.Object.DestroyImmediate(m_SceneObject);
    }

    public virtual void CharacterBorn(Character character, byte nPos)
    {
        if (character != null)
        {
            CharController m_charController = character.gameObject.GetComponent<CharController>();

            if (m_charController != null)
                UnityEngine.Object.DestroyImmediate(m_charController);
        }
    }

    /// <summary>
    /// Valid only after Create; before that, m_SceneObject is null.
    /// </summary>
    public virtual Transform GetSceneTransform()
    {
        return m_SceneObject.transform;
    }

    public virtual void OnObjectLoadCompleted(string type, MonoBehaviour script) { }
}
