/*
 * Downloads a file when the component starts and writes its bytes to a fixed local path, logging
 * the size.
 */
using UnityEngine;
using System.IO;
using System.Collections;

public class example : MonoBehaviour {
	// Use this for initialization
	void Start () {
	    StartCoroutine(Down());
	}
	IEnumerator Down()
	{
	    WWW www = new WWW("https://www.gamestudio.example/Package/putty.exe");
		yield return www;
		// On a download error, only the message is logged and no file is written.
		if(www.error!=null)
		{
			Debug.Log(www.error);
			yield break;
		}
		byte[] context = www.bytes;
        Debug.Log("size = " + context.Length);
        // File.Create overwrites any existing file at this path.
        FileStream fs = File.Create("d://a.exe");
        fs.Write(context, 0, context.Length);
        fs.Close();
		Debug.Log("aaaaaaaaaa");
	}
}
