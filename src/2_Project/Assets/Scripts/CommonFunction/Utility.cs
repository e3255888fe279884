/*
 * Static helpers for Unity code. They cover string encoding round trips, loading resources,
 * freeing unused assets, searching and relayering a transform hierarchy, building a
 * StreamingAssets path, turning Unix seconds into UTC+8 time, and packing or testing bits. The
 * methods share no state and work only on their arguments and Unity's resource system.
 */
using System;
using System.Text;
using UnityEngine;

//=====================辅助类==============================
public class Utility
{
    public Utility() { }

    /// <summary>
    ///  编码转换
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string StringToUTF8String(string str)
    {
        // Encoding and then decoding with the same encoding returns the same text, except that
        // unpaired surrogates come back as U+FFFD. A null str throws.
        byte[] dataold = Encoding.UTF8.GetBytes(str);
        string dataString = Encoding.UTF8.GetString(dataold);
        return dataString;
    }
    public static string StringToANSIString(string str)
    {
        // Which characters survive depends on what Encoding.Default is on the running platform.
        byte[] dataold = Encoding.Default.GetBytes(str);
        string dataString = Encoding.Default.GetString(dataold);
        return dataString;
    }
    public static string StringToUnicodeString(string str)
    {
        byte[] dataold = Encoding.Unicode.GetBytes(str);
        string dataString = Encoding.Unicode.GetString(dataold);
        return dataString;
    }
    /// <summary>
    /// 将一个prefab到出到场景中，并进行实例化，返回实例化后的gameobj
    /// </summary>
    public static GameObject CreateGameObjectFromPrefab(string strPrefabName)
    {
        // The path is relative to a Resources folder and has no file extension. If the loaded
        // asset is not a GameObject, the cast below throws instead of returning null.
        UnityEngine.Object curPrefab = Resources.Load(strPrefabName);
        if (curPrefab == null)
        {
            Debug.LogError("Prefab[" + strPrefabName + "] is not exist!");
            return null;
        }

        GameObject ResultUI = (GameObject)GameObject.Instantiate(curPrefab);
        if (ResultUI == null)
        {
            Debug.LogError("Can't create game object from prefab[" + strPrefabName + "]!");
            return null;
        }

        return ResultUI;
    }

    public static UIAtlas CreateUIAtlasFromTextures(string strTexturesName)
    {
        // Returns the loaded asset itself, not an instance of it. The as cast yields null if the
        // asset has another type.
        UIAtlas altas = Resources.Load(strTexturesName, typeof(UIAtlas)) as UIAtlas;
        if (altas == null)
        {
            Debug.LogError(string.Format("Atlas [{0}] is not exist!", strTexturesName));
            return null;
        }
        return altas;
    }
    public static void ClearMemory()
    {
        // The unload runs as an AsyncOperation that is not awaited, so GC.Collect can run before
        // the unload finishes.
        Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }
    public static Transform FindChildFromRoot(Transform root, string strChild)
    {
        // includeInactive is true, so disabled objects are searched too. The array begins with
        // root itself, so root can match. The first match in this order wins. For example, "Hero"
        // matches a node named "Hero" or "Hero(Clone)", but not "Hero(Clone)(Clone)".
        Transform[] children = root.gameObject.GetComponentsInChildren<Transform>(true);
        if (children == null)
        {
            return null;
        }

        for (int i = 0; i < children.Length; ++i)
        {            
            if (children[i].gameObject.name.Equals(strChild) || children[i].gameObject.name.Equals(strChild + "(Clone)"))
            {
                return children[i];
            }
        }

        return null;
    }

    // 设置物体所有子物体层 
    public static void SetGameObjectLayer(GameObject root,string strLayer)
    {
        // NameToLayer is looked up again at every level of the depth-first recursion below.
        root.layer = LayerMask.NameToLayer(strLayer);
        for(int i=0;i<root.transform.childCount;i++)
        {
            Transform t = root.transform.GetChild(i);
            SetGameObjectLayer(t.gameObject, strLayer);
        }
    }


    public static string GetFilePath(string fileName)
    {
        // If fileName is an absolute path, Path.Combine returns fileName alone.
        return System.IO.Path.Combine(Application.streamingAssetsPath, fileName);
    }

    // 获得北京时间
    public static DateTime FROM_UNIXTIME(long timeStamp)
    {
        // Parsing gives the epoch shifted to UTC+8 with an unspecified DateTimeKind. For example,
        // a timeStamp of 3600 yields 1970-01-01 09:00.
        DateTime dt = DateTime.Parse("1970-01-01 08:00:00");
        return dt.AddSeconds(timeStamp);
    }

    //使得最终值一定是32位整数, 而不是隐式转化为16整数
    //返回 a 在 低16位在，b 在高16位
    public static uint MakeLong(uint a, uint b)
    {
        // Only the low 16 bits of each argument are kept. For example, a = 0x12345 and b = 0xABCD
        // give 0xABCD2345.
        return (uint)(((ushort)(a & 0xffff)) | ((uint)((ushort)(b & 0xffff))) << 16);
    }
    public static int GetHasCard(int bCard, uint nCard)
    {
        // Returns 1 when the two values share any set bit. For example, bCard 6 with nCard 2 gives
        // 1, and with nCard 1 gives 0.
        return ((bCard & (long)nCard) > 0) ? 1 : 0;
    }
}
