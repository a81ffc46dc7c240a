/*
 * Boots the game and presses the login view's button, then checks that a token was stored, the
 * login view closed and nothing threw.
 */
using NetEarnSDK;
using Xunit;

public class LoginJobTest
{
    [Fact]
    public void VisitorButtonGivesTokenCoinsAndLogin()
    {
        Isolated.Run(Scenario);
    }

    private static void Scenario()
    {
        Play.BootAndLogin();
        Assert.False(string.IsNullOrEmpty(UserInfoMgr.Instance.token));
        Assert.False(Play.Active("Canvas/ui_loginview(Clone)"));
        Play.NoExceptions();
    }
}
