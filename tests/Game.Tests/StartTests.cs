/*
 * Runs the game twice against one data directory and checks what the start screen shows each time.
 * On the first run, the intro animation is up with looping music and no login UI. Clicking the
 * animation replaces it with the login panel's start button. The second run reuses the first run's
 * directory and goes straight to that button, which opens the login form.
 */
using UnityEngine;
using Xunit;

// J1: the start shows the intro on the first run, the login screen after.
public class StartTests
{
    [Fact]
    public void FirstRunShowsTheIntroThenTheLoginScreenAndTheNextRunGoesStraightToLogin()
    {
        // The directory is kept outside the first run so the second run starts with whatever the
        // first run left there.
        string dataDir;
        using (GameRun run = new GameRun())
        {
            dataDir = run.DataDir;
            run.Do("wait 0.2");
            Assert.NotNull(run.Find("Animation(Clone)"));
            Assert.Null(run.Find("LoginUI(Clone)"));
            Assert.IsType<LoginScene>(SceneManager.Instance().GetCurScene());
            AudioSource music = run.Find("Music").GetComponents<AudioSource>()[0];
            Assert.True(music.isPlaying && music.loop);

            run.Do("click Animation(Clone)");

            Assert.Null(run.Find("Animation(Clone)"));
            Assert.NotNull(run.Find("LoginUI(Clone)/LoginModel/Panelback/ButtonStart"));
            Assert.Null(run.Find("LoginUI(Clone)/LoginModel/UILogin"));
        }
        using (GameRun run = new GameRun(dataDir: dataDir))
        {
            run.Do("wait 0.2");
            Assert.Null(run.Find("Animation(Clone)"));
            Assert.NotNull(run.Find("LoginUI(Clone)/LoginModel/Panelback/ButtonStart"));

            run.Do("click LoginUI(Clone)/LoginModel/Panelback/ButtonStart");

            Assert.NotNull(run.Find("LoginUI(Clone)/LoginModel/UILogin/ButtonLogin"));
        }
    }
}
