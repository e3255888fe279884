/*
 * Polls the master each frame; when its bGetOutGame flag is set, it clears the flag and opens a
 * message box showing string 78 from StringManager.
 */
using UnityEngine;

public class GetOutRoom : MonoBehaviour
{
    private Master Tmaster;

    private string s_strUIMessagePrefabs = "UI/Prefabs/MessageBoxUI1";

    // Use this for initialization
    void Start()
    {
        // Cached once; if it is null, Update does nothing.
        Tmaster = CharacterManager.Instance().GetMaster();
    }

    public void OpenMessageBoxQuitRoom()
    {
        GameObject obj = Utility.CreateGameObjectFromPrefab(s_strUIMessagePrefabs);
        if (obj != null)
        {
            MessageBoxUI messageBox = obj.GetComponent<MessageBoxUI>();
            if (messageBox != null)
            {
                string strSecret = StringManager.Instance().Get(78);
                messageBox.SetMessageBox(strSecret);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Tmaster == null)
        {
            return;
        }

        if (Tmaster.bGetOutGame == true)
        {
            // The flag is cleared before the box opens, so each time it is set, exactly one box
            // opens.
            Tmaster.bGetOutGame = false;
            OpenMessageBoxQuitRoom();
        }
    }
}
