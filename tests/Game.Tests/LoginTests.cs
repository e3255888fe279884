/*
 * Logs in with the shared login script and checks the round trip: the CS_LOGIN bytes carry the
 * server's account 1001 as text, and the hall's master holds that account and 5000 gold.
 */
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

// J2: log in with account and password to the hall.
public class LoginTests
{
    [Fact]
    public void LoggingInSendsTheAccountServersUidAndBuildsTheMasterInTheHall()
    {
        using (GameRun run = new GameRun(GameRun.LoginScript))
        {
            run.LoginToHall();

            byte[] login = run.WaitSent(PROTOCOL.CS_LOGIN, 1).Single();
            Assert.Contains("1001", Encoding.UTF8.GetString(login));
            Master master = CharacterManager.Instance().GetMaster();
            Assert.Equal(1001u, master.GetAccountID());
            Assert.Equal(5000u, master.GetMasterGold());
        }
    }
}
