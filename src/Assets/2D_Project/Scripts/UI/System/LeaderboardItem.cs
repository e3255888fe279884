/*
 * Fills one leaderboard row from a LeaderRankData and reacts to clicks on it. Awake looks up the
 * row's child labels and sprites by name. SetItem then writes the name, the score and a 1-based
 * rank, sets an icon for the top three, and for the local player's own row swaps the background
 * and shows a button. That button opens the intro prefab and is disabled for one second by a
 * coroutine. Clicking the row itself requests player info.
 */
using UnityEngine;
using System.Collections;

public class LeaderboardItem : MonoBehaviour
{

    private UILabel NameText;
    private UILabel ScoreText;
    private UILabel RankText;
    private UISprite RankIcon;
    private UISprite Background;
    private UIButton PriseButton;

    private LeaderRankData m_data;
    private bool m_isMaster;
    private string m_LeaderboardIntroPrefab = "UI/Prefabs/LeaderboardIntro";

    void Awake()
    {
        GameObject target = transform.FindChild("PlayerName").gameObject;
        if (target)
        {
            NameText = target.GetComponent<UILabel>();
        }

        target = transform.FindChild("PlayerScore").gameObject;
        if (target)
        {
            ScoreText = target.GetComponent<UILabel>();
        }

        target = transform.FindChild("PositionNum").gameObject;
        if (target)
        {
            RankText = target.GetComponent<UILabel>();
        }

        target = transform.FindChild("PositionLogo").gameObject;
        if (target)
        {
            RankIcon = target.GetComponent<UISprite>();
        }

        target = transform.FindChild("Background").gameObject;
        if (target)
        {
            Background = target.GetComponent<UISprite>();
        }

        target = transform.FindChild("Button").gameObject;
        if (target)
        {
            PriseButton = target.GetComponent<UIButton>();
        }

        UIEventListener.Get(PriseButton.gameObject).onClick += OnPriseClick;

        if (!NameText || !ScoreText || !RankText ||
            !RankIcon ||
            !Background || !PriseButton)
        {
            Debug.LogError("LeaderboardItem init error!");
        }
    }

    // Use this for initialization
    void Start()
    {
        // Reapplies data stored by an earlier SetItem call; a zero score is taken as no data yet.
        // Passing false clears m_isMaster, but the master background and button stay, since
        // SetItem only changes them when master is true.
        if (m_data.nScore != 0)
        {
            SetItem(m_data, false);
        }
    }

    void OnClick()
    {
        SceneManager.Instance().ShowWaitingUI(true);
        // Info for the row's player is requested unless the name is empty or this is the local
        // player's row; the local player's own info is requested in every case.
        if (!string.IsNullOrEmpty(m_data.name) && !m_isMaster)
        {
            PlayerInfoModel.SendAskPersonInfo(m_data.name);
        }
        PlayerInfoModel.SendAskPersonInfo(CharacterManager.Instance().GetMaster().GetName());
    }
    void OnPriseClick(GameObject obj)
    {
        // The coroutine greys the button out for one second, so further clicks within that time
        // are ignored.
        StartCoroutine(EnablePriseClickLater());

        GameObject leaderboardItem = Utility.CreateGameObjectFromPrefab(m_LeaderboardIntroPrefab);
    }

    IEnumerator EnablePriseClickLater()
    {
        PriseButton.isEnabled = false;
        yield return new WaitForSeconds(1.0f);
        PriseButton.isEnabled = true;
    }

    public void SetItem(LeaderRankData data, bool master)
    {
        m_data = data;
        m_isMaster = master;
        if (NameText && ScoreText && RankText &&
            RankIcon &&
            Background)
        {
            NameText.text = data.name;
            ScoreText.text = data.nScore.ToString();
            // nRank is 0-based: nRank 0 shows as 1 and gets the first icon, and from nRank 3 on
            // the icon is hidden.
            RankText.text = (data.nRank + 1).ToString();

            if (data.nRank == 0)
            {
                RankIcon.spriteName = "PH-jinguan";
            }
            else if (data.nRank == 1)
            {
                RankIcon.spriteName = "PH-yinguan";
            }
            else if (data.nRank == 2)
            {
                RankIcon.spriteName = "PH-tongkuang";
            }
            else
            {
                RankIcon.gameObject.SetActive(false);
            }

            if (master)
            {
                Background.spriteName = "PH-tiao2";
                Background.type = UISprite.Type.Sliced;
                PriseButton.gameObject.SetActive(true);
            }
        }
    }
}
