/*
 * Checks the school calendar screen against a calendar that each test fills through the Google
 * Calendar API client. Seed creates events relative to today, and StartWith saves settings with
 * class permission plus a per-test change, starts the app and opens the calendar screen. Tests
 * then refresh or rebuild, read the listed texts through Listed, and compare server contents
 * through Stored. Events and settings are set up before StartWith so the first refresh sees them.
 * Creating, editing and checking events go through OpenForm, which sets the modification mode
 * before building the form.
 */
using System;
using System.IO;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using TMPro;
using UnityEngine;
using Xunit;

public class CalendarTests : Player
{
    /// <summary>
    /// Every Seed, Stored and screen call in these tests uses this one calendar id.
    /// </summary>
    const string calendarId = "YOUR_CALENDAR_ID@group.calendar.google.com";
    CalendarManager calendar;

    void StartWith(Action<AccountManager.Settings> change)
    {
        // Permission is set to klasse before the test's own change, so a change can still override
        // it.
        SaveSettings(s => { s.userdata.permissionState = AccountManager.PermissionState.klasse; change(s); });
        Start();
        calendar = Find<CalendarManager>();
        Do("MainManager.schoolcalendarScreen = true");
    }

    /// <summary>
    /// A classmate's event, put into the class calendar on the Google stand-in.
    /// </summary>
    Event Seed(string summary, int day, string colorId = "10", string description = "Seite 42", int hour = -1, string location = null)
    {
        // Events are inserted as "lehrerin"; the details test expects this name as the creator.
        var service = new CalendarService(new BaseClientService.Initializer { HttpClientInitializer = new UserCredential("lehrerin") });
        DateTime date = DateTime.Today.AddDays(day);
        var ev = new Event { Summary = summary, Description = description, ColorId = colorId, Location = location };
        // A negative hour gives an all-day event with a date string for start and end. Otherwise
        // the event runs from that hour for one hour, for example hour 10 gives 10:00 to 11:00.
        ev.Start = hour < 0 ? new EventDateTime { Date = date.ToString("yyyy-MM-dd") } : new EventDateTime { DateTime = date.AddHours(hour) };
        ev.End = hour < 0 ? new EventDateTime { Date = date.ToString("yyyy-MM-dd") } : new EventDateTime { DateTime = date.AddHours(hour + 1) };
        // Returns the event as stored, so its server-given Id can be used later.
        return service.Events.Insert(ev, calendarId).Execute();
    }

    string[] Listed()
    {
        // Headers, titles and descriptions come out in hierarchy order as one flat array.
        return calendar.scrollRect.content.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
    }

    [Fact]
    public void RefreshSignsInAndListsTheDaysFromToday()
    {
        Seed("Deutsch Hausaufgabe", 0, description: "Lies das Kapitel über die Romantik und schreibe eine Zusammenfassung von mindestens einer Seite Länge, mit Zitaten und Seitenangaben aus dem Buch, das wir im Unterricht lesen, und bringe sie zur nächsten Stunde in der kommenden Woche mit");
        Seed("Videokonferenz", 1, "3", "Link im Chat", 10);
        Seed("Geschichte KA", 3, "11");
        // The event from yesterday and the one 20 days ahead lie outside the default range and
        // must not appear.
        Seed("Alt", -1);
        Seed("Zu weit", 20);
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");

        // The stored sign-in data is expected as a directory under this file-like name.
        Assert.True(Directory.Exists(Path.Combine(folder, "SchoolCalendarData.json")));
        string[] listed = Listed();
        Assert.Equal("Heute, " + DateTime.Today.ToShortDateString(), listed[0]);
        Assert.Equal("Deutsch Hausaufgabe", listed[1]);
        // The long description is broken after "schreibe" and cut to 202 characters ending in
        // "...".
        Assert.StartsWith("Lies das Kapitel über die Romantik und schreibe \neine", listed[2]);
        Assert.EndsWith("...", listed[2]);
        Assert.Equal(202, listed[2].Length);
        Assert.Equal("Morgen, " + DateTime.Today.AddDays(1).ToShortDateString(), listed[3]);
        // A timed event shows its hours above the description.
        Assert.Equal(new[] { "Videokonferenz", "10:00 - 11:00\nLink im Chat" }, listed.Skip(4).Take(2));
        string weekday = new System.Globalization.CultureInfo("de-DE").DateTimeFormat.GetDayName(DateTime.Today.AddDays(3).DayOfWeek);
        Assert.Equal(weekday + ", " + DateTime.Today.AddDays(3).ToShortDateString(), listed[6]);
        // Nine texts: three headers and three events, each with a title and a description.
        Assert.Equal(9, listed.Length);
        // Day headers are not buttons, so button 1 is the second event, whose colorId "3" maps to
        // colorVideokonferenz.
        Assert.Equal(calendar.colorVideokonferenz, calendar.scrollRect.content.GetComponentsInChildren<UnityEngine.UI.Button>()[1].image.color);
        Assert.False(calendar.image_Loading.activeSelf);
        Assert.False(ErrorShown);
    }

    [Fact]
    public void YesterdayTodayAndTheLimitsFollowTheSettings()
    {
        Seed("Gestern", -1);
        Seed("Heute", 0);
        Seed("Morgen 1", 1);
        Seed("Morgen 2", 1);
        Seed("Bald", 2);
        StartWith(s => { s.schoolCalendar.showYesterday = true; s.schoolCalendar.maxEvents = 3; });
        Do("CalendarManager.RefreshCalendar true");
        // Headers contain a comma and the default description is "Seite 42", so filtering both
        // leaves only titles. With maxEvents 3 the earliest three remain.
        Assert.Equal(new[] { "Gestern", "Heute", "Morgen 1" }, Listed().Where(t => !t.Contains(",") && t != "Seite 42"));

        Do("MainManager.toggle_showyesterday = false");
        Do("MainManager.toggle_showtoday = false");
        Do("MainManager.slider_maxDays = 2");
        Do("CalendarManager.RefreshCalendar true");
        // With yesterday and today hidden and two days allowed, only tomorrow's two events are
        // expected; "Bald" two days ahead drops out.
        Assert.Equal(new[] { "Morgen 1", "Morgen 2" }, Listed().Where(t => !t.Contains(",") && t != "Seite 42"));
    }

    [Fact]
    public void CompactModeShowsDatesAndNoDescriptions()
    {
        Seed("Mathematik Hausaufgabe", 1);
        StartWith(s => { s.schoolCalendar.compactMode = true; });
        Do("CalendarManager.RefreshCalendar true");
        // Compact mode is expected to show a bare date as header and no description.
        Assert.Equal(new[] { DateTime.Today.AddDays(1).ToShortDateString(), "Mathematik Hausaufgabe" }, Listed());
    }

    [Fact]
    public void DoneEventsFadeAndDoneMarksOfGoneEventsAreDropped()
    {
        Event done = Seed("Mathematik Hausaufgabe", 1);
        // "geloescht" matches no event, so it should be dropped from the saved list on refresh.
        StartWith(s => { s.schoolCalendar.calendarEventsDone.AddRange(new[] { done.Id, "geloescht" }); });
        Do("CalendarManager.RefreshCalendar true");

        UnityEngine.UI.Button element = calendar.scrollRect.content.GetComponentsInChildren<UnityEngine.UI.Button>().Single();
        Assert.Equal(0.5f, element.image.color.a);
        Assert.All(element.GetComponentsInChildren<TextMeshProUGUI>(), t => Assert.Equal(0.5f, t.color.a));
        // Only the id of the existing event is expected to survive in the saved settings.
        Assert.Equal(new[] { done.Id }, AccountManager.Settings.Get().schoolCalendar.calendarEventsDone);
    }

    [Fact]
    public void TheListIsKeptWithinTheRefreshTimeAndRebuiltWithoutTheServer()
    {
        Seed("Erstes", 1);
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        Seed("Zweites", 1);

        // A refresh without force inside the refresh time is expected to keep the old list, so the
        // second event stays hidden.
        Do("CalendarManager.RefreshCalendar false");
        Assert.DoesNotContain("Zweites", Listed());
        // Rebuilding is expected to redraw from the data already loaded, without asking the
        // server.
        Do("CalendarManager.RebuildCalendar");
        Assert.Contains("Erstes", Listed());
        Assert.DoesNotContain("Zweites", Listed());
        Do("CalendarManager.RefreshCalendar true");
        Assert.Contains("Zweites", Listed());
    }

    [Fact]
    public void EventsThatCannotBeLoadedShowTheError()
    {
        StartWith(s => { });
        // Without the credentials file, loading must fail, show the error title and hide the
        // loading image.
        File.Delete(Path.Combine(folder, "SchoolApp_Data", "credentials.json"));
        Do("CalendarManager.RefreshCalendar true");
        Assert.True(ErrorShown);
        Assert.Equal("Events konnten nicht geladen werden", ExceptionHandler.txt_infoTitle.text);
        Assert.False(calendar.image_Loading.activeSelf);
    }

    [Fact]
    public void ClickingAnEventShowsItsDetailsAndMarksItDone()
    {
        Event ev = Seed("Deutsch Hausaufgabe Erörterungsvorbereitungsarbeitsblatt", 1, "10", "Vokabeln Unit 3", 8, "discord://discord.com/channels/YOUR_GUILD_ID/123456789012345678/");
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        // The long title is shortened in the list, so the click targets the shortened text.
        Do("click Deutsch Hausaufgabe E...");

        Assert.True(calendar.InformationScreen.activeSelf);
        Assert.Equal(new[] { "Deutsch Hausaufgabe \nErörterungsvorbereitungsarbeitsblatt", "Vokabeln Unit 3", "lehrerin", DateTime.Today.ToShortDateString() }, new[] { calendar.txt_Summary.text, calendar.txt_Description.text, calendar.txt_Creator.text, calendar.txt_Created.text });
        // Date and time are expected on two lines, with the relative day name in front.
        Assert.Equal("Morgen, " + DateTime.Today.AddDays(1).ToShortDateString() + "\n08:00 - 09:00", calendar.txt_DateTime.text);
        // The location holds a discord link, so the link group is visible.
        Assert.True(calendar.Group_DiscordLink.activeSelf);
        Assert.False(ErrorShown);

        Do("CalendarManager.toggle_EventIsDone = true");
        // Ticking done stores the event id in the settings, and a rebuild shows the element at
        // half alpha.
        Assert.Equal(new[] { ev.Id }, AccountManager.Settings.Get().schoolCalendar.calendarEventsDone);
        Do("CalendarManager.RebuildCalendar");
        Assert.Equal(0.5f, calendar.scrollRect.content.GetComponentsInChildren<UnityEngine.UI.Button>().Single().image.color.a);
    }

    [Fact]
    public void AnEventWithoutLinkHidesTheDiscordGroup()
    {
        Seed("Sport", 1, "8", "");
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        Do("click Sport");
        Assert.False(calendar.Group_DiscordLink.activeSelf);
        // An empty description hides the description group, and no location hides the link group.
        Assert.False(calendar.Group_Description.activeSelf);
    }

    void OpenForm(int mode)
    {
        // The mode is set before the form is built from it. CreateEditAndDuplicateAnEvent uses
        // modes 0, 1 and 2 to create, edit and duplicate.
        Do("CalendarManager.SetEventModifikation " + mode);
        Do("CalendarManager.SetUpModificationScreen " + mode);
        Do("MainManager.calendar_NewEventScreen = true");
    }

    Event[] Stored()
    {
        var service = new CalendarService(new BaseClientService.Initializer { HttpClientInitializer = new UserCredential("lehrerin") });
        // Lists every event in the class calendar, to check what a screen action really stored.
        return service.Events.List(calendarId).Execute().Items.ToArray();
    }

    [Fact]
    public void CreateEditAndDuplicateAnEvent()
    {
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        OpenForm(0);
        Do("CalendarManager.SelectSubject Mathematik");
        Do("CalendarManager.SelectType Hausaufgabe");
        Assert.Equal("Mathematik Hausaufgabe", calendar.IF_Summary.text);
        Do("CalendarManager.IF_Description = Seite 42");
        Do("CalendarManager.ModifyEvent");

        Event created = Stored().Single();
        // A new homework event is expected to default to an all-day date tomorrow with colorId
        // "10".
        Assert.Equal(new[] { "Mathematik Hausaufgabe", "Seite 42", "10", DateTime.Today.AddDays(1).ToString("yyyy-MM-dd") }, new[] { created.Summary, created.Description, created.ColorId, created.Start.Date });
        Assert.False(calendar.eventModifificationScreen.activeSelf);
        Assert.Contains("Mathematik Hausaufgabe", Listed());

        Do("click Mathematik Hausaufgabe");
        OpenForm(1);
        Do("CalendarManager.IF_Description = Seite 43");
        Do("CalendarManager.ModifyEvent");
        // Editing keeps the same id and only changes the description.
        Assert.Equal("Seite 43", Stored().Single(e => e.Id == created.Id).Description);

        Do("click Mathematik Hausaufgabe");
        OpenForm(2);
        Do("CalendarManager.IF_Date_Day = " + DateTime.Today.AddDays(2).Day);
        Do("CalendarManager.IF_Date_Month = " + DateTime.Today.AddDays(2).Month);
        Do("CalendarManager.IF_Date_Year = " + DateTime.Today.AddDays(2).Year);
        Do("CalendarManager.ModifyEvent");
        // Duplicating with a new date adds a second event with the same title.
        Assert.Equal(2, Stored().Count(e => e.Summary == "Mathematik Hausaufgabe"));
    }

    [Fact]
    public void TypesGiveTheirTitleTimeAndColour()
    {
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        OpenForm(0);
        Do("CalendarManager.SelectType Information");
        // Information needs a custom title, so the title is set to a prompt and the custom-title
        // toggle switches on.
        Assert.Equal("Titel eingeben", calendar.IF_Summary.text);
        Assert.True(calendar.toggle_UseCustomTitle.isOn);

        Do("CalendarManager.SelectType Videokonferenz");
        Assert.True(calendar.toggle_HasTime.isOn);
        Do("CalendarManager.SelectSubject Informatik");
        Assert.Equal("Informatik Videokonferenz", calendar.IF_Summary.text);
        Do("CalendarManager.IF_Time_HourFrom = 9");
        Do("CalendarManager.IF_Time_MinuteFrom = 00");
        Do("CalendarManager.IF_Time_HourTo = 10");
        Do("CalendarManager.IF_Time_MinuteTo = 30");
        Do("CalendarManager.ModifyEvent");
        Event created = Stored().Single();
        Assert.Equal("8", created.ColorId);
        // A video conference is expected to switch time on and use colorId "8"; 10:30 tomorrow is
        // Today + 10.5 hours.
        Assert.Equal(DateTime.Today.AddDays(1).AddHours(10.5), created.End.DateTime);
    }

    [Fact]
    public void EachCheckGivesItsTextAndCreatesNothing()
    {
        StartWith(s => { });
        OpenForm(0);
        // The value after "=" is one space, which should count as too short a title.
        Do("CalendarManager.IF_Summary =  ");
        Do("CalendarManager.ModifyEvent");
        Assert.Equal("Titel zu kurz", calendar.txt_Error.text);

        Do("CalendarManager.SelectSubject Deutsch");
        Do("CalendarManager.SelectType KA");
        Do("CalendarManager.ModifyEvent");
        // A KA (class test) needs a description, so it fails on the empty description first.
        Assert.Equal("Beschreibung zu kurz", calendar.txt_Error.text);

        Do("CalendarManager.SelectType Information");
        Do("CalendarManager.ModifyEvent");
        Assert.Equal("Gib einen Titel an", calendar.txt_Error.text);

        Do("CalendarManager.IF_Summary = Wandertag");
        Do("CalendarManager.toggle_LinkDiscord = true");
        Do("CalendarManager.IF_DiscordLink_Channel = 123");
        Do("CalendarManager.ModifyEvent");
        // A three-digit channel id is rejected; the eighteen-digit ids used next pass.
        Assert.Equal("Ungültige Channel ID", calendar.txt_Error.text);

        Do("CalendarManager.IF_DiscordLink_Channel = 123456789012345678");
        Do("CalendarManager.IF_DiscordLink_Message = 12");
        Do("CalendarManager.ModifyEvent");
        Assert.Equal("Ungültige Message ID", calendar.txt_Error.text);

        Do("CalendarManager.IF_DiscordLink_Message = 123456789012345678");
        Do("CalendarManager.toggle_HasTime = true");
        Do("CalendarManager.IF_Time_HourFrom = acht");
        Do("CalendarManager.ModifyEvent");
        // A written-out hour is not a number and fails the time check.
        Assert.Equal("Ungültige Zeitangabe", calendar.txt_Error.text);

        Do("CalendarManager.IF_Time_HourFrom = 9");
        Do("CalendarManager.IF_Time_MinuteFrom = 0");
        Do("CalendarManager.IF_Time_HourTo = 8");
        Do("CalendarManager.IF_Time_MinuteTo = 0");
        Do("CalendarManager.ModifyEvent");
        Assert.Equal("Eventende kann nicht vor dem Eventstart liegen", calendar.txt_Error.text);
        // None of the failed checks may create an event, and the loading image must be hidden
        // again afterwards.
        Assert.Empty(Stored());
        Assert.False(calendar.image_Loading.activeSelf);
    }

    [Fact]
    public void DeleteRemovesTheCurrentEvent()
    {
        Seed("Biologie Hausaufgabe", 1);
        Seed("Chemie Hausaufgabe", 1);
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        Do("click Biologie Hausaufgabe");
        Do("CalendarManager.DeleteCalendarEvent");

        // Only the clicked event is removed from the server, and the list and the details screen
        // follow.
        Assert.Equal(new[] { "Chemie Hausaufgabe" }, Stored().Select(e => e.Summary));
        Assert.DoesNotContain("Biologie Hausaufgabe", Listed());
        Assert.False(calendar.InformationScreen.activeSelf);
    }

    [Fact]
    public void ALinkThatIsNotDiscordStartsNothing()
    {
        Seed("Physik Hausaufgabe", 1, location: "https://example.com/aufgabe");
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        Do("click Physik Hausaufgabe");
        Do("CalendarManager.OpenEventDiscordLink");
        // A link that is not a discord link must be ignored without an error.
        Assert.False(ErrorShown);
    }

    [Fact]
    public void DeletingTheCalendarDataSignsInAgainOnTheNextRefresh()
    {
        StartWith(s => { });
        Do("CalendarManager.RefreshCalendar true");
        Assert.True(CalendarManager.Calendar.CalendarDataExist());

        // Deleting the data forces a fresh sign-in, which the next forced refresh performs.
        Do("CalendarManager.DeleteCalendarData");
        Assert.False(CalendarManager.Calendar.CalendarDataExist());
        Do("CalendarManager.RefreshCalendar true");
        Assert.True(CalendarManager.Calendar.CalendarDataExist());
    }
}
