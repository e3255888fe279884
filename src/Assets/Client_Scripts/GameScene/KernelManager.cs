/*
 * Creates one GameObject that survives scene loads and hosts the game's singleton managers as
 * components. AddKernel returns the existing component of a type, or adds one if there is none.
 */
using UnityEngine;

public class KernelManager : MonoBehaviour
{
    static KernelManager s_Instance = null;

    public static KernelManager Instance()
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("KernelManager");
            s_Instance = go.AddComponent<KernelManager>();
        }
        return s_Instance;
    }

    void Awake()
    {
        s_Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public T AddKernel<T>() where T : MonoBehaviour
    {
        T kernel = gameObject.GetComponent<T>();
        if (kernel == null)
            kernel = gameObject.AddComponent<T>();
        return kernel;
    }
}
