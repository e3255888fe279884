/*
 * Checks the hall's settings panel against saved sound choices. PlayerPrefs are written before
 * login so they are already in place at start; the panel's toggles are then asserted, clicked and
 * read back from PlayerPrefs. A platform log-out notice sent through PayMgr must return the client
 * to the Login level. Each toggle shows the opposite of its pref: a ticked sound box pairs with
 * MusicOff 0, and an unticked effect box with SoundEffect 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J10: the settings: music and effect toggles kept in PlayerPrefs, the version, logging out back to Login.
public class SettingsTests
{
    const string Setting = "SystemSetting(Clone)/";

    /// <summary>
    /// The tests treat the first AudioSource on the Music object as the background music, reading
    /// its isPlaying.
    /// </summary>
    static AudioSource Music(GameRun run)
    {
        return run.Find("Music").GetComponents<AudioSource>()[0];
    }

    [Fact]
    public void SettingsShowTheSavedSoundChoicesAndTheVersionAndLogOutBackToLogin()
    {
        using (GameRun run = new GameRun(HallTests.Login() + "on CS_CANCELLATION send SC_HEARTBEAT\n"))
        {
            // Music muted and effects on at the last run (AudioMgr keeps "off" = 0 for muted).
            PlayerPrefs.SetInt("MusicOff", 0);
            PlayerPrefs.SetInt("SoundEffect", 1);
            run.LoginToHall();
            // The music is silent from the start because of the pref written before login.
            Assert.False(Music(run).isPlaying);

            // The Tongbu platform's build: its center button, and its SDK's log-out notice.
            BaseCfgMgr.Instance().mPlatfromId = "168";
            // The platform id is set before the panel opens, so the panel is built with the center
            // button and its label.
            run.Do("click HallUI(Clone)/ButtonSetting");
            Assert.True(run.Get<UIToggle>(Setting + "mChbSound").value);
            Assert.False(run.Get<UIToggle>(Setting + "mChbEffect").value);
            Assert.Equal("Version 1.0.0", run.Get<UILabel>(Setting + "mVersion").text);
            Assert.Equal("Tongbu Center", run.Get<UILabel>(Setting + "mCenterText").text);
            Assert.NotNull(run.Find(Setting + "mBtnCenter"));

            // The SDK's log-out callback with an empty argument is enough to send CS_CANCELLATION
            // and drop the master and the hall. The script answers the cancellation with a
            // heartbeat.
            PayMgr.Instance().mPayModel.TBDidLogout("");
            run.WaitUntil(() => Application.loadedLevelName == "Login" && run.Find("LoginUI(Clone)") != null, 10f, "the login screen");
            Assert.Equal(new byte[] { 0xe9, 0x03, 0, 0 }, run.WaitSent(PROTOCOL.CS_CANCELLATION, 1).Single());
            Assert.True(CharacterManager.Instance().GetMaster() == null);
            Assert.Null(run.Find("HallUI(Clone)"));
            Assert.Null(run.Find("player1"));
        }
    }

    [Fact]
    public void ThePlainPlatformHasNoCenterButtonAndTheSettingsCloseOnTheirButton()
    {
        using (GameRun run = new GameRun(HallTests.Login()))
        {
            run.LoginToHall();
            run.Do("click HallUI(Clone)/ButtonSetting");
            Assert.Null(run.Find(Setting + "mBtnCenter"));
            // No prefs are written in this test, and both toggles read false.
            Assert.False(run.Get<UIToggle>(Setting + "mChbSound").value);
            Assert.False(run.Get<UIToggle>(Setting + "mChbEffect").value);
            run.Do("click " + Setting + "mBtnClose");
            Assert.Null(run.Find("SystemSetting(Clone)"));
        }
    }

    [Fact]
    public void TogglingMusicAndEffectsMutesThemAndKeepsTheChoiceForTheNextStart()
    {
        using (GameRun run = new GameRun(HallTests.Login()))
        {
            run.LoginToHall();
            Assert.True(Music(run).isPlaying);
            run.Do("click HallUI(Clone)/ButtonSetting", "click " + Setting + "mChbSound", "click " + Setting + "mChbEffect");

            Assert.False(Music(run).isPlaying);
            // The same inversion applies here: with the music stopped and both boxes ticked, both
            // "off" getters return false.
            Assert.False(AudioMgr.Instance().GetBackGroundMusicOff());
            Assert.False(AudioMgr.Instance().GetSoundEffectOff());
            // Reading with a default of 1 proves that a 0 was actually stored, not just missing.
            Assert.Equal(0, PlayerPrefs.GetInt("MusicOff", 1));
            Assert.Equal(0, PlayerPrefs.GetInt("SoundEffect", 1));

            run.Do("click " + Setting + "mChbSound");
            Assert.True(Music(run).isPlaying);
            // A default of 0 is used for the same reason: the 1 must have been written by the
            // second click.
            Assert.Equal(1, PlayerPrefs.GetInt("MusicOff", 0));
        }
    }
}
