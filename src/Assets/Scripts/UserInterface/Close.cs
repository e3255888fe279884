using UnityEngine;

 public class Close : MonoBehaviour
{
    public GameObject mRoot;


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
    
    /// <summary>
    /// Destroys mRoot, not the object this component sits on.
    /// </summary>
    void CloseIt()
    {
        Object.DestroyObject(mRoot);
    }
}
