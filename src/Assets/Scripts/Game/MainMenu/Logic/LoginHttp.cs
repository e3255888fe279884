/*
 * Sends account registration, login and guest requests as HTTP GETs to serverDomain. The response
 * body goes to httpResponseDelegate, or an empty string if the request fails or times out after
 * ten seconds. Start runs InitData as a coroutine. After one frame, InitData replaces serverDomain
 * with the configured host and port when both are set.
 */
using LitJson;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginHttp : MonoBehaviour
{
    //------------------------------------------------------------
    public delegate void HttpResponse(string res);
    public HttpResponse httpResponseDelegate;

    /// <summary>
    /// Any request made before InitData runs uses this value, and so does every request when the
    /// configured IP or port is empty.
    /// </summary>
    public string serverDomain = "http://192.168.1.3:8000";

    //------------------------------------------------------------
    IEnumerator Start()
    { 
        // Returning the enumerator makes Unity run Start as a coroutine.
        return InitData();
    }

	public void Regist(string account, string password)
    {
        string url = serverDomain + "/Reg/?account=" + WWW.EscapeURL(account) + ";password=" + WWW.EscapeURL(password);
        StartCoroutine(GET(url)); 
    }

    public void Login(string account, string password)
    {
        string url = serverDomain + "/Login/?account=" + WWW.EscapeURL(account) + ";password=" + WWW.EscapeURL(password);
        StartCoroutine(GET(url)); 
    }

    public void Guest(string ukey)
    {
        string url = serverDomain + "/Guest/?ukey=" + ukey;
        StartCoroutine(GET(url)); 
    }

    //------------------------------------------------------------
    private IEnumerator GET(string url)
    {
        WWW www = new WWW(url);

        // Frame time is summed, so the limit is about ten seconds of game time, and on expiry the
        // loop exits while the download is still unfinished.
        float elapsedTime = 0.0f;
        // Wait until the download is done
        while(!www.isDone)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 10.0f)
                break;
            yield return null;
        }

        // A timed-out request reaches here with isDone false and is reported like a network error,
        // as an empty string.
        if (!www.isDone || !string.IsNullOrEmpty(www.error)) 
        {
            Debug.LogError( string.Format("Fail Whale!\n{0}", www.error) );                
            if (httpResponseDelegate != null)
                httpResponseDelegate(string.Empty);
            yield break;
        }

        if (httpResponseDelegate != null)
            httpResponseDelegate(www.text);
    }

    private IEnumerator POST(string url, Dictionary<string, string> post)
    {
        WWWForm form = new WWWForm();

        foreach (KeyValuePair<string, string> post_arg in post) 
        {
            form.AddField(post_arg.Key, post_arg.Value);
        }

        WWW www = new WWW(url, form);

        yield return www;
    }

    private IEnumerator InitData()
    {
		// Waits one frame before reading the config.
		yield return 0;

        string IP = BaseCfgMgr.Instance().mHttpIP;
        string Port = BaseCfgMgr.Instance().mHttpPort;
        if( !string.IsNullOrEmpty(IP) && !string.IsNullOrEmpty(Port) )
        {
            serverDomain = "http://" + IP + ":" + Port;
        }
    }
}
