using System.IO;
using Xunit;

public class StartTests : Player
{
    [Fact]
    public void NewUserSeesTheWelcomeScreenAndGetsAnAccount()
    {
        Start();

        Assert.True(Find<MainManager>().welcomeScreen.activeSelf);
        Assert.False(Find<MainManager>().mainMenuScreen.activeSelf);
        Assert.True(AccountManager.Settings.Exist());
        Assert.NotEmpty(AccountManager.Settings.Get().identity.id);
        Assert.False(ErrorShown);
    }

    [Fact]
    public void ReturningUserSeesTheMainMenuWithHisSettings()
    {
        SaveSettings(s => { s.userdata.username = "Mia"; s.userdata.permissionState = AccountManager.PermissionState.school; });
        Start();

        MainManager main = Find<MainManager>();
        Assert.True(main.mainMenuScreen.activeSelf);
        Assert.Equal("Mia", main.txt_username.text);
        Assert.True(main.bt_vertretungsplan.enabled);
        Assert.False(main.bt_schoolcalendar.enabled);
        Assert.Equal("SchoolApp v1.0.0", main.txt_Credits_Replacements[0].text);
        Assert.Equal("Plattform: " + UnityEngine.Application.platform, main.txt_Credits_Replacements[1].text);
        Assert.False(main.autoUpdateScreen.activeSelf);
        Assert.False(ErrorShown);
    }
}
