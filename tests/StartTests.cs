/*
 * Checks what the start shows to a new user and to a returning one. Without saved settings the
 * start shows the welcome screen and saves a new account with an id and default calendar values,
 * which the toggles, sliders and labels mirror. With saved settings it shows the main menu, with
 * the name, the buttons for the saved permission, the chosen language and the version and platform
 * in the credits. The update screen closes, and no error is shown.
 */
using System.IO;
using Xunit;

public class StartTests : Player
{
    [Fact]
    public void NewUserSeesTheWelcomeScreenAndGetsAnAccount()
    {
        // No settings are saved first, so the start treats this as a new user.
        Start();

        Assert.True(Find<MainManager>().welcomeScreen.activeSelf);
        Assert.False(Find<MainManager>().mainMenuScreen.activeSelf);
        Assert.True(AccountManager.Settings.Exist());
        Assert.NotEmpty(AccountManager.Settings.Get().identity.id);
        AccountManager.Settings.SchoolCalendar saved = AccountManager.Settings.Get().schoolCalendar;
        // Calendar defaults: show today, 14 days, 20 events and a refresh span of 5.
        Assert.Equal(new object[] { true, 14, 20, 5 }, new object[] { saved.showToday, saved.maxDays, saved.maxEvents, saved.calendarRefreshTimeSpan });
        MainManager main = Find<MainManager>();
        Assert.Equal(new object[] { true, 14f, 20f, 5f }, new object[] { main.toggle_showtoday.isOn, main.slider_maxDays.value, main.slider_maxEvents.value, main.slider_refreshTime.value });
        SettingsManager set = Find<SettingsManager>();
        Assert.Equal(new[] { "14", "20", "5" }, new[] { set.txt_maxDays.text, set.txt_maxEvents.text, set.txt_refreshTimespan.text });
        Assert.False(ErrorShown);
    }

    [Fact]
    public void ReturningUserSeesTheMainMenuWithHisSettings()
    {
        SaveSettings(s => { s.userdata.username = "Mia"; s.userdata.permissionState = AccountManager.PermissionState.school; s.userdata.language = AccountManager.Languages.english; });
        Start();

        MainManager main = Find<MainManager>();
        Assert.True(main.mainMenuScreen.activeSelf);
        Assert.Equal("Mia", main.txt_username.text);
        Assert.True(main.bt_vertretungsplan.enabled);
        Assert.False(main.bt_schoolcalendar.enabled);
        // The button texts follow the saved English language.
        Assert.Equal("School calendar", main.bt_schoolcalendar.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("SchoolApp v1.0.0", main.txt_Credits_Replacements[0].text);
        // The platform line keeps its German label.
        Assert.Equal("Plattform: " + UnityEngine.Application.platform, main.txt_Credits_Replacements[1].text);
        // The version on the servers matches the player's 1.0.0, so the update screen closes
        // without an error.
        Assert.False(main.autoUpdateScreen.activeSelf);
        Assert.False(ErrorShown);
    }
}
