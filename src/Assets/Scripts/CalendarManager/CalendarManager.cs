/*
 * Shows a shared Google Calendar inside a Unity UI: it authorizes with OAuth, fetches upcoming
 * events, lays them out as buttons grouped under date headers, opens a detail screen for one
 * event, and creates, edits, duplicates or deletes events through an input form. The nested
 * Calendar class does the API calls and text formatting. The MonoBehaviour builds the UI and
 * validates input. Calendar.Connect must run before any other API call because it sets the static
 * credential that GetService reads. Failures are shown through ExceptionHandler and reported back
 * as an exceptionOccured flag rather than thrown. Static state carries data between steps: the
 * cached event list, the event last opened, and the "done" ids kept in AccountManager settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using System.Diagnostics;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Google.Apis.Util.Store;

using Event = Google.Apis.Calendar.v3.Data.Event;


public class CalendarManager : MonoBehaviour
{
    /// <summary>
    /// Static helpers for the calendar API plus date and text formatting. Every API method catches
    /// its own exceptions, shows the error screen, and returns ExceptionHandledData with
    /// exceptionOccured set, so callers check that flag instead of using try/catch.
    /// </summary>
    public class Calendar
    {

        /// <summary>
        /// Requests the full read/write calendar scope, which create, update and delete all need.
        /// </summary>
        static string[] Scopes = { CalendarService.Scope.Calendar };
        static string ApplicationName = "Google Calendar API .NET Quickstart";
        /// <summary>
        /// Every list, insert, update and delete call targets this one calendar id.
        /// </summary>
        static string calendarId = "YOUR_CALENDAR_ID@group.calendar.google.com";
        /// <summary>
        /// Builds a new service from the static credential on each call. If Connect has not yet set
        /// that credential, the service has none to send.
        /// </summary>
        public static CalendarService GetService()
        {
            return new CalendarService(new BaseClientService.Initializer
            {
                HttpClientInitializer = credential,
                ApplicationName = ApplicationName,
            });
        }
        /// <summary>
        /// Set only by Connect and read by GetService and GetEvents, so Connect has to complete
        /// before any request.
        /// </summary>
        static UserCredential credential;
        /// <summary>
        /// Maps evData onto a new API Event and inserts it. All-day events (hasTime false) get
        /// date-only strings through ConvertFromDatetime, while timed events get full DateTime
        /// values. The discord link is stored in the event's Location field, which is where
        /// LoadCalendar reads it back from.
        /// </summary>
        public static async Task<ExceptionHandledData> CreateEvent(EventData evData)
        {

            try
            {
                CalendarService service = GetService();


                // Yields once before the blocking Execute call below; the same awaited delay opens
                // each async method here.
                await Task.Delay(1);


                Event ev = new Event();
                if (!evData.hasTime)
                {

                    ev.Start = new EventDateTime() { Date = ConvertFromDatetime(evData.start) };
                    ev.End = new EventDateTime() { Date = ConvertFromDatetime(evData.end) };
                }
                else
                {
                    ev.Start = new EventDateTime() { DateTime = evData.start };
                    ev.End = new EventDateTime() { DateTime = evData.end };
                }
                ev.Summary = evData.summary;
                ev.Description = evData.description;
                ev.ColorId = evData.colorid;
                ev.Location = evData.discordLink;

                // Execute is the synchronous form of the request, so any network or API error is
                // thrown here and handled by the catch below.
                service.Events.Insert(ev, calendarId).Execute();


                return new ExceptionHandledData();

            }
            catch (Exception e)
            {
                ExceptionHandler.ShowErrorScreen(new ExceptionData()
                {
                    infoTitle = LanguageManager.SetText("Event konnte nicht erstellt werden", "Event could not be created"),
                    infoMessage = LanguageManager.SetText
                    ("Ein Fehler ist aufgetreten. Überprüfe deine Internetverbindung oder versuche es später erneut." +
                    "\n" +
                    "Falls das Problem weiterhin auftreten sollte, lösche deine SchulKalenderdaten oder kontaktiere die Entwickler.",

                    "An error occured. Check your internet connection and try again later." +
                    "\n" +
                    "If the error persists, try deleting your SchoolCalendar data or contact the developers."),
                    exceptionMessage = e.Message,
                    exceptionStackTrace = e.StackTrace,
                });


                return new ExceptionHandledData()
                {
                    exceptionOccured = true,
                };
            }
        }
        /// <summary>
        /// Replaces the event with id evData.id using an Event built only from evData's fields.
        /// Start and end follow the same all-day versus timed split as CreateEvent.
        /// </summary>
        public static async Task<ExceptionHandledData> EditEvent(EventData evData)
        {

            try
            {


                await Task.Delay(1);
                CalendarService service = GetService();


                EventDateTime start;
                EventDateTime end;
                if (!evData.hasTime)
                {

                    start = new EventDateTime() { Date = ConvertFromDatetime(evData.start) };
                    end = new EventDateTime() { Date = ConvertFromDatetime(evData.end) };
                }
                else
                {
                    start = new EventDateTime() { DateTime = evData.start };
                    end = new EventDateTime() { DateTime = evData.end };
                }


                // The Event passed here is newly built, so it carries only the fields set in this
                // initializer.
                service.Events.Update(new Event()
                {
                    Summary = evData.summary,
                    Description = evData.description,
                    Start = start,
                    End = end,
                    ColorId = evData.colorid,
                    Location = evData.discordLink
                },


                calendarId, evData.id).Execute();


                return new ExceptionHandledData();
            }
            catch (Exception e)
            {
                ExceptionHandler.ShowErrorScreen(new ExceptionData()
                {
                    infoTitle = LanguageManager.SetText("Änderungen konnten nicht gespeichert werden", "Changes could not be saved"),
                    infoMessage = LanguageManager.SetText
                    ("Ein Fehler ist aufgetreten. Überprüfe deine Internetverbindung oder versuche es später erneut." +
                    "\n" +
                    "Falls das Problem weiterhin auftreten sollte, lösche deine SchulKalenderdaten oder kontaktiere die Entwickler.",

                    "An error occured. Check your internet connection and try again later." +
                    "\n" +
                    "If the error persists, try deleting your SchoolCalendar data or contact the developers."),
                    exceptionMessage = e.Message,
                    exceptionStackTrace = e.StackTrace,
                });


                return new ExceptionHandledData()
                {
                    exceptionOccured = true
                };
            }
        }

        /// <summary>
        /// Only evData.id is used; callers pass an EventData holding nothing but the id.
        /// </summary>
        public static async Task<ExceptionHandledData> DeleteEvent(EventData evData)
        {
                try
                {
                    await Task.Delay(1);
                    CalendarService service = GetService();
                    service.Events.Delete(calendarId, evData.id).Execute();
                    return new ExceptionHandledData();
                }
                catch (Exception e)
                {
                    ExceptionHandler.ShowErrorScreen(new ExceptionData()
                    {
                        infoTitle = LanguageManager.SetText("Event konnte nicht gelöscht werden", "Event could not be deleted"),
                        infoMessage = LanguageManager.SetText
                        ("Ein Fehler ist aufgetreten. Überprüfe deine Internetverbindung oder versuche es später erneut." +
                        "\n" +
                        "Falls das Problem weiterhin auftreten sollte, lösche deine SchulKalenderdaten oder kontaktiere die Entwickler.",

                        "An error occured. Check your internet connection and try again later." +
                        "\n" +
                        "If the error persists, try deleting your SchoolCalendar data or contact the developers."),
                        exceptionMessage = e.Message,
                        exceptionStackTrace = e.StackTrace,
                    });

                    return new ExceptionHandledData()
                    {
                        exceptionOccured = true
                    };
                }
        }
        public static void OpenInWeb()
        {
            Process.Start("https://calendar.google.com/calendar/u/0/r");
        }


        /// <summary>
        /// Loads the client secrets from credentials.json and authorizes the "user" account. The
        /// token is cached in a FileDataStore folder, so later runs can reuse it. Blocking on
        /// .Result waits for the authorization, which may open a browser sign-in. Any failure, such
        /// as a missing credentials file, only shows the error screen and leaves credential as it
        /// was.
        /// </summary>
        public static async Task Connect()
        {
            try
            {
                await Task.Delay(1);
                using (var stream = new FileStream(credentialsFPath(), FileMode.Open, FileAccess.Read))
                {
                    // This name is a folder, not a file: FileDataStore with true treats it as a
                    // full path. CalendarDataExist checks the same folder and DeleteCalendarData
                    // removes it.
                    string credPath = "SchoolCalendarData.json";

                    credential = GoogleWebAuthorizationBroker.AuthorizeAsync(GoogleClientSecrets.Load(stream).Secrets, Scopes, "user", CancellationToken.None, new FileDataStore(credPath, true)).Result;

                    return;

                }
            }
            catch (Exception e)
            {
                ExceptionHandler.ShowErrorScreen(new ExceptionData()
                {
                    infoTitle = LanguageManager.SetText("Verbindung mit Google OAuth2 fehlgeschlagen", "Connecting to Google OAuth2 failed"),
                    infoMessage = LanguageManager.SetText
                    ("Ein Fehler ist aufgetreten. Überprüfe deine Internetverbindung oder versuche es später erneut." +
                    "\n" +
                    "Falls das Problem weiterhin auftreten sollte, lösche deine SchulKalenderdaten oder kontaktiere die Entwickler.",

                    "An error occured. Check your internet connection and try again later." +
                    "\n" +
                    "If the error persists, try deleting your SchoolCalendar data or contact the developers."),
                    exceptionMessage = e.Message,
                    exceptionStackTrace = e.StackTrace,
                });

            }
        }


        /// <summary>
        /// Fetches events in a window set by the user's settings, stores them in the static
        /// currentEvents cache, and also returns them. On failure the returned events are null and
        /// currentEvents keeps its old value.
        /// </summary>
        public static async Task<(Events events, ExceptionHandledData exceptionData)> GetEvents()
        {
            try
            {
                await Task.Delay(1);

                var service = new CalendarService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = ApplicationName,
                });


                var request = service.Events.List(calendarId);

                // The start of the window depends on settings: tomorrow when showToday is off,
                // today when it is on, and yesterday whenever showYesterday is on, because that
                // line runs last and overrides the other two.
                if (!AccountManager.settings.schoolCalendar.showToday) request.TimeMin = DateTime.Today.AddDays(1);
                else request.TimeMin = DateTime.Today;
                if (AccountManager.settings.schoolCalendar.showYesterday) request.TimeMin = DateTime.Today.AddDays(-1);

                // The end of the window is maxDays after today. For example, maxDays 7 fetches
                // events starting before midnight seven days ahead.
                request.TimeMax = DateTime.Today.AddDays(AccountManager.settings.schoolCalendar.maxDays);
                request.ShowDeleted = false;
                // SingleEvents expands recurring events into separate instances. The calendar API
                // needs this before it accepts ordering by start time.
                request.SingleEvents = true;
                request.MaxResults = AccountManager.settings.schoolCalendar.maxEvents;
                request.OrderBy = EventsResource.ListRequest.OrderByEnum.StartTime;


                currentEvents = request.Execute();

                return (currentEvents, new ExceptionHandledData());

            }
            catch (Exception e)
            {
                ExceptionHandler.ShowErrorScreen(new ExceptionData()
                {
                    infoTitle = LanguageManager.SetText("Events konnten nicht geladen werden", "Events could not be loaded"),
                    infoMessage = LanguageManager.SetText
                    ("Ein Fehler ist aufgetreten. Überprüfe deine Internetverbindung oder versuche es später erneut." +
                    "\n" +
                    "Falls das Problem weiterhin auftreten sollte, lösche deine SchulKalenderdaten oder kontaktiere die Entwickler.",

                    "An error occured. Check your internet connection and try again later." +
                    "\n" +
                    "If the error persists, try deleting your SchoolCalendar data or contact the developers."),
                    exceptionMessage = e.Message,
                });

                return (null, new ExceptionHandledData()
                {
                    exceptionOccured = true,
                });
            }
        }
        /// <summary>
        /// Removes the cached OAuth token folder recursively, so the next Connect has to authorize
        /// again. It opens credentials.json first, so it throws if that file is absent.
        /// </summary>
        public static async Task DeleteCalendarData()
        {
            await Task.Delay(1);
            using (var stream = new FileStream(credentialsFPath(), FileMode.Open, FileAccess.Read))
            {
                string credPath = "SchoolCalendarData.json";
                Directory.Delete(credPath, true);
            }
        }
        /// <summary>
        /// Reports whether the token folder exists. Like DeleteCalendarData, it first opens
        /// credentials.json and throws if that file cannot be opened.
        /// </summary>
        public static bool CalendarDataExist()
        {
            using (var stream = new FileStream(credentialsFPath(), FileMode.Open, FileAccess.Read))
            {
                string credPath = "SchoolCalendarData.json";
                return Directory.Exists(credPath);
            }
        }

        /// <summary>
        /// Opens the web link of the event last shown in OpenEventInformation.
        /// </summary>
        public static void OpenEventInWeb()
        {
            Process.Start(CalendarManager.currentEvent.link);
        }
        public static void OpenEventDiscordLink()
        {
            string link = CalendarManager.currentEvent.discordLink;
            if (link != null && link.StartsWith("discord://")) Process.Start(link);
        }

        /// <summary>
        /// Parses a "year-month-day" string, with or without zero padding. For example, "5-3-7"
        /// gives year 5, month 3, day 7. A malformed string throws from int.Parse or from the
        /// DateTime constructor.
        /// </summary>
        public static DateTime ConvertToDateTime(string date)
        {
            string[] split = date.Split('-');
            return new DateTime(int.Parse(split[0]), int.Parse(split[1]), int.Parse(split[2]));
        }
        /// <summary>
        /// Formats as two-digit hours and minutes. For example, hour 9 and minute 5 give "09:05".
        /// </summary>
        public static string ConvertToTime(DateTime dateTime)
        {
            return $"{dateTime.Hour:00}:{dateTime.Minute:00}";
        }


        /// <summary>
        /// Produces the date-only string the API uses for all-day events and that LoadCalendar
        /// compares dates with. For example, year 5, month 3, day 7 gives "0005-03-07". A null
        /// input returns null.
        /// </summary>
        public static string ConvertFromDatetime(DateTime? date)
        {
            if (date == null) return null;
            return $"{date.Value.Year:0000}-{date.Value.Month:00}-{date.Value.Day:00}";
        }
        /// <summary>
        /// Builds a date label from either a date string or a DateTime. The string wins when it is
        /// given; when it is null, dateT must have a value. Today, tomorrow and yesterday get
        /// localized words, and any other date gets its English weekday name. In compact mode the
        /// label is replaced by the short date alone; otherwise ", short date" is appended. For
        /// German, the English weekday names are then swapped, so "Friday, …" becomes "Freitag, …".
        /// The short date follows the current culture.
        /// </summary>
        public static string SetDate(string date = null, DateTime? dateT = null)
        {
            DateTime currentDate = new DateTime();
            if (date == null) currentDate = dateT.Value.Date; else currentDate = ConvertToDateTime(date);


            string text = string.Empty;

            if (currentDate.Date == DateTime.Today) text = LanguageManager.SetText("Heute", "Today");
            else if (currentDate.Date == DateTime.Today.AddDays(1)) text = LanguageManager.SetText("Morgen", "Tomorrow");
            else if (currentDate.Date == DateTime.Today.AddDays(-1)) text = LanguageManager.SetText("Gestern", "Yesterday");
            else text = currentDate.DayOfWeek.ToString();

            if (AccountManager.settings.schoolCalendar.compactMode) text = currentDate.ToShortDateString();
            else text += ", " + currentDate.ToShortDateString();
            if (AccountManager.settings.userdata.language == AccountManager.Languages.deutsch)
            {
                text = text.Replace("Monday", "Montag");
                text = text.Replace("Tuesday", "Dienstag");
                text = text.Replace("Wednesday", "Mittwoch");
                text = text.Replace("Thursday", "Donnerstag");
                text = text.Replace("Friday", "Freitag");
                text = text.Replace("Saturday", "Samstag");
                text = text.Replace("Sunday", "Sonntag");

            }
            return text;
        }


        /// <summary>
        /// Wraps a description for an event button and caps its length. Each character is appended;
        /// once more than 45 characters have passed since the last break, the next whitespace gets
        /// a line break after it.
        /// </summary>
        public static string SetEventDescription(string description)
        {
            string descriptionForm = string.Empty;
            int letters = 0; // letters



            // separate the discription after 45 letters
            foreach (char da in description.ToCharArray())
            {
                descriptionForm = descriptionForm + da.ToString();

                // The counter is reset at a break and then incremented for the same character, so
                // each new line starts counting at 1.
                if (letters > 45 && char.IsWhiteSpace(da))
                {
                    descriptionForm = descriptionForm + "\n";
                    letters = 0;
                }


                letters++;
            }


            // Past 200 characters, the first 199 are kept and "..." is added, giving 202
            // characters in total.
            if (descriptionForm.Length > 200) descriptionForm = descriptionForm.Remove(199) + "...";

            return descriptionForm;
        }
        public static EventData ConvertToEventData(CalendarEvent ev)
        {
            return ev.eventData;
        }
    }
    /// <summary>
    /// credentials.json is read from the Unity data folder; Connect, DeleteCalendarData and
    /// CalendarDataExist all open it.
    /// </summary>
    public static string credentialsFPath()
    {
        return Application.dataPath + "/credentials.json";
    }




    /// <summary>
    /// Time of the last full LoadCalendar. It is compared with calendarRefreshTimeSpan to skip
    /// reloads that were not forced.
    /// </summary>
    public static DateTime lastRefresh = new DateTime();
    /// <summary>
    /// Cache of the last successful GetEvents result. LoadCalendar draws from it, including in
    /// rebuild-only mode where nothing is fetched.
    /// </summary>
    public static Events currentEvents;
    public VerticalLayoutGroup verticalLayoutGroup;
    public HorizontalLayoutGroup horizontalLayout;
    public Button eventElement;
    public TextMeshProUGUI txt_Date;
    public ScrollRect scrollRect;

    public GameObject connectionRequestScreen;


    /// <summary>
    /// Button colors chosen by EventColor from an event's color id. The light variants below color
    /// the detail screen background.
    /// </summary>
    public Color colorHausaufgabe; public Color colorTest; public Color colorErinnerung; public Color colorInformation; public Color colorVideokonferenz; public Color colorSpecific;
    /// <summary>
    /// Date string of the previous event in LoadCalendar's loop, in ConvertFromDatetime's format,
    /// used to decide when a new date header starts.
    /// </summary>
    private string latestDate;


    public GameObject image_Loading;
    public GameObject ConnectionErrorScreen;
    public GameObject InformationScreen;


    public GameObject confirmationScreen;

    public TextMeshProUGUI txt_Summary;
    public TextMeshProUGUI txt_Description;
    public TextMeshProUGUI txt_DateTime;
    public TextMeshProUGUI txt_Creator;
    public TextMeshProUGUI txt_Created;

    public Toggle toggle_EventIsDone;
    public GameObject Group_Description;
    public GameObject Group_Created;
    public GameObject Group_DiscordLink;


    public Image backGroundColor;
    public Image titleColor;
    public Color lightHausaufgabe; public Color lightTest; public Color lightInformation; public Color lightErinnerung; public Color lightVideokonferenz; public Color lightSpecific;



    public GameObject eventModifificationScreen;
    public GameObject eventModifificationScreenContent;
    public GameObject eventModifificationScreenSubjectContent;
    public GameObject eventModifificationScreenTypeContent;
    public TMP_InputField IF_Summary;
    public TMP_InputField IF_Description;
    public TMP_InputField IF_Date_Day;
    public TMP_InputField IF_Date_Month;
    public TMP_InputField IF_Date_Year;
    public TMP_InputField IF_Time_HourFrom;
    public TMP_InputField IF_Time_MinuteFrom;
    public TMP_InputField IF_Time_HourTo;
    public TMP_InputField IF_Time_MinuteTo;
    public TMP_InputField IF_DiscordLink_Channel;
    public TMP_InputField IF_DiscordLink_Message;

    public TextMeshProUGUI txt_Error;
    public TextMeshProUGUI txt_btSaveCreateEvent;
    public TextMeshProUGUI txt_title;
    public Toggle toggle_HasTime;
    public Toggle toggle_UseCustomTitle;
    public Toggle toggle_LinkDiscord;

    /// <summary>
    /// The names double as summary text: SetSummary writes them into titles, and
    /// SetUpModificationScreen finds them again in a title by substring match.
    /// </summary>
    private enum EventSubjects
    {
        None,
        Deutsch,
        Mathematik,
        Englisch,
        Russisch,
        Französisch,
        Latein,
        Kunst,
        Musik,
        Geschichte,
        Grw,
        Geografie,
        Nawi,
        Gewi,
        KüPro,
        Biologie,
        Chemie,
        Physik,
        Sport,
        Ethik,
        Informatik,
    }
    /// <summary>
    /// Selects the color id in ModifyEvent and decides in SetSummary whether a subject is required.
    /// Like the subjects, the names are written into titles and matched back from them.
    /// </summary>
    private enum EventTypes
    {
        None,
        Hausaufgabe,
        LK,
        KA,
        TÜ,
        MündlicheLK,
        Erinnerung,
        Videokonferenz,
        Information,
    }
    private EventSubjects selectedSubject;
    private EventTypes selectedType;
    /// <summary>
    /// The event last opened in OpenEventInformation. Edit and duplicate prefill from it, edit and
    /// delete use its id, and the link openers read it.
    /// </summary>
    private static EventData currentEvent = new EventData();

    private void Start()
    {
        // Fills the form with create-mode defaults at startup.
        SetUpModificationScreen(0);
    }

    /// <summary>
    /// Rebuilds the event list. Without refresh, it returns early while the refresh span has not
    /// passed: for example, with a span of 5 minutes, a call 3 minutes after lastRefresh does
    /// nothing. With onlyRebuild, it skips Connect and GetEvents and redraws from the cached
    /// currentEvents. The finished list is built inside a fresh VerticalLayoutGroup under the
    /// scroll view.
    /// </summary>
    public async Task<ExceptionHandledData> LoadCalendar(bool refresh = true, bool onlyRebuild = false)
    {
        if (DateTime.Now < lastRefresh.AddMinutes(AccountManager.settings.schoolCalendar.calendarRefreshTimeSpan) && !refresh) return new ExceptionHandledData();


        if (!onlyRebuild) image_Loading.SetActive(true);
        InformationScreen.SetActive(false);
        ConnectionErrorScreen.SetActive(false);
        connectionRequestScreen.SetActive(false);

        await Task.Delay(1);
        // The old list is destroyed before the network check, so an offline result leaves the view
        // empty behind the error screen.
        GameObject.Destroy(scrollRect.GetComponentInChildren<VerticalLayoutGroup>().gameObject);

        if (!NetworkInterface.GetIsNetworkAvailable() || Application.internetReachability == NetworkReachability.NotReachable)
        {
            image_Loading.SetActive(false);
            ExceptionHandler.ShowErrorScreen(new ExceptionData()
            {
                infoTitle = LanguageManager.SetText("Verbindung fehlgeschlagen", "Connecting failed"),
                infoMessage = LanguageManager.SetText
                ("Überprüfe deine Internetverbindung und versuche es nochmal",
                    "Check your internet connection and try again")
            });


            return new ExceptionHandledData()
            {
                exceptionOccured = true
            };
        }
        if (!onlyRebuild)
        {
            await Calendar.Connect();
            try
            {
                // GetEvents stores its result in the static currentEvents, which the code below
                // reads. The returned tuple is not used here.
                await Calendar.GetEvents();
            }
            catch (Exception)
            {
                image_Loading.SetActive(false);
                ExceptionHandler.ShowErrorScreen(new ExceptionData()
                {
                    infoTitle = LanguageManager.SetText("Verbindung fehlgeschlagen", "Connecting failed"),
                    infoMessage = LanguageManager.SetText
                    ("Überprüfe deine Internetverbindung und versuche es nochmal",
                        "Check your internet connection and try again")
                });
            }
        }
        VerticalLayoutGroup currentVerticalLayoutGroup = Instantiate(verticalLayoutGroup, scrollRect.transform);
        scrollRect.content = currentVerticalLayoutGroup.GetComponent<RectTransform>();
        HorizontalLayoutGroup currentHorizontalLayout = Instantiate(horizontalLayout, currentVerticalLayoutGroup.transform);


        int l = 0;
        int i = 0;
        List<string> ids = new List<string>();

        // A null cache means no load has ever succeeded, so nothing can be drawn.
        if (currentEvents == null) // noch nie geladen und Laden fehlgeschlagen
        {
            image_Loading.SetActive(false);
            return new ExceptionHandledData() { exceptionOccured = true };
        }
        // Places each event button in a row under its date header. The counter i starts a new row
        // when it goes past 3. Trace for one date: events 1–3 raise i to 1, 2 and 3; event 4 makes
        // it 4, which opens a new row and resets i to 0; events 5–7 raise it to 1–3 again. So the
        // first row under a header holds 3 buttons and later rows hold 4.
        foreach (Event ev in currentEvents.Items)
        {
            if (l == 0)
            {
                TextMeshProUGUI txt_DateL = Instantiate(txt_Date, currentVerticalLayoutGroup.transform);
                txt_DateL.text = Calendar.SetDate(ev.Start.Date, ev.Start.DateTime);
                txt_DateL.color = AppearanceManager.SetColor(Color.black, Color.white);

                currentHorizontalLayout = Instantiate(horizontalLayout, currentVerticalLayoutGroup.transform);
                latestDate = ev.Start.Date;

            }
            // All-day events compare their Start.Date string. Timed events have a null Start.Date,
            // so the inner test compares their converted DateTime instead. A header is added only
            // when neither matches latestDate.
            if (ev.Start.Date != latestDate)
                if (Calendar.ConvertFromDatetime(ev.Start.DateTime) != latestDate)
                {
                    TextMeshProUGUI txt_DateL = Instantiate(txt_Date, currentVerticalLayoutGroup.transform);
                    txt_DateL.text = Calendar.SetDate(ev.Start.Date, ev.Start.DateTime);
                    txt_DateL.color = AppearanceManager.SetColor(Color.black, Color.white);
                    currentHorizontalLayout = Instantiate(horizontalLayout, currentVerticalLayoutGroup.transform);
                    i = 0;
                }
            i++;
            if (i > 3)
            {
                currentHorizontalLayout = Instantiate(horizontalLayout, currentVerticalLayoutGroup.transform);
                i = 0;
            }

            if (ev.Start.Date == null)
            {
                latestDate = Calendar.ConvertFromDatetime(ev.Start.DateTime);
            }
            else
            {
                latestDate = ev.Start.Date;

            }

            Button element = Instantiate(eventElement, currentHorizontalLayout.transform);
            // The button color comes from the event's color id; events marked done are redrawn
            // below at half opacity.
            element.image.color = EventColor(ev.ColorId, false);



            bool eventIsDone = false;
            if (AccountManager.settings.schoolCalendar.calendarEventsDone.Contains(ev.Id))
            {
                eventIsDone = true;
            }
            var tmps = element.GetComponentsInChildren<TextMeshProUGUI>();
            // An empty description replaces null so SetEventDescription and the detail screen can
            // read its length.
            if (ev.Description == null) ev.Description = "";
            foreach (TextMeshProUGUI ta in tmps)
            {

                ta.color = AppearanceManager.SetColor(Color.black, Color.white);

                // Texts are told apart by their GameObject names: "Summary" gets the title, and
                // "Description" gets the time range and wrapped description.
                if (ta.gameObject.name.Contains("Summary"))
                {
                    ta.text = ev.Summary;
                }
                // Any text longer than 22 characters is cut to 21 characters plus "...".
                if (ta.text.Length > 22) ta.text = ta.text.Remove(21) + "...";
                if (ta.gameObject.name.Contains("Description"))
                {
                    // A null Start.Date means a timed event, so the start and end times are shown
                    // above the description. In compact mode the description text object is
                    // destroyed.
                    if (ev.Start.Date == null)
                    {

                        ta.text = Calendar.ConvertToTime(ev.Start.DateTime.Value);
                        ta.text += " - " + Calendar.ConvertToTime(ev.End.DateTime.Value) + "\n";
                        ta.text = ta.text + Calendar.SetEventDescription(ev.Description);
                    }
                    else
                    {
                        ta.text = Calendar.SetEventDescription(ev.Description);
                    }




                    if (AccountManager.settings.schoolCalendar.compactMode) Destroy(ta.gameObject);
                }
                if (eventIsDone)
                {
                    element.image.color = new Color(EventColor(ev.ColorId).r, EventColor(ev.ColorId).g, EventColor(ev.ColorId).b, 0.5f);
                    ta.color = AppearanceManager.SetColor(new Color(0, 0, 0, 0.5f), new Color(1, 1, 1, 0.5f));
                }
            }



            // Copies the API event into EventData, which the button carries as a CalendarEvent
            // component. The click handler reads it from there, so each button opens its own
            // event.
            EventData eventData = CalendarEvent.NewEvent(ev.Id, ev.Summary,
                ev.Description, ev.ColorId,
                ev.Start.Date, ev.Start.DateTime,
                ev.End.Date, ev.End.DateTime,
                ev.Creator, ev.Created,
                ev.HtmlLink, ev.Location);

            CalendarEvent calEv = element.gameObject.AddComponent<CalendarEvent>();
            calEv.eventData = eventData;
            element.GetComponent<Button>().onClick.AddListener(() => { OpenEventInformation(Calendar.ConvertToEventData(calEv)); });


            l++;
            ids.Add(ev.Id);
        }
        // Done ids that no longer appear in the loaded events are dropped and the settings saved,
        // so a done mark lasts only while its event is inside the fetched window.
        List<string> expiredIds = new List<string>();
        foreach (string id in AccountManager.settings.schoolCalendar.calendarEventsDone)
        {
            if (!ids.Contains(id)) expiredIds.Add(id);
        }
        AccountManager.settings.schoolCalendar.calendarEventsDone.RemoveAll((x) => expiredIds.Contains(x));
        AccountManager.Settings.Save(AccountManager.Settings.Type.all);

        // The layout is rebuilt after the frame ends so the newly created children are measured.
        StartCoroutine(Refresh(currentVerticalLayoutGroup));
        image_Loading.SetActive(false);
        lastRefresh = DateTime.Now;


        return new ExceptionHandledData();
    }
    /// <summary>
    /// Redraws from the cached events without fetching. Like the wrappers below, these void entry
    /// points for UI events start the async work without awaiting it.
    /// </summary>
    public void RebuildCalendar()
    {
        LoadCalendar(true, true);
    }
    /// <summary>
    /// With refresh false, the reload happens only if the refresh span has passed.
    /// </summary>
    public void RefreshCalendar(bool refresh)
    {
        LoadCalendar(refresh);
    }
    public static void OpenInWeb()
    {
        Calendar.OpenInWeb();
    }
    public static void OpenEventInWeb()
    {
        Calendar.OpenEventInWeb();
    }
    public static void OpenEventDiscordLink()
    {
        Calendar.OpenEventDiscordLink();
    }
    /// <summary>
    /// Turns the layout group off, waits for the end of the frame, forces an immediate rebuild of
    /// its RectTransform, then turns it back on.
    /// </summary>
    System.Collections.IEnumerator Refresh(VerticalLayoutGroup lay)
    {
        lay.enabled = false;
        yield return new WaitForEndOfFrame();
        LayoutRebuilder.ForceRebuildLayoutImmediate(lay.GetComponent<RectTransform>());
        lay.enabled = true;
    }

    /// <summary>
    /// Fills the detail screen for one event and makes it the current event.
    /// </summary>
    public void OpenEventInformation(EventData ev)
    {
        Group_Description.SetActive(true);
        Group_Created.SetActive(true);
        confirmationScreen.SetActive(false);
        // Old listeners are removed before isOn is set below, so setting the toggle does not mark
        // or unmark the previously shown event.
        toggle_EventIsDone.onValueChanged.RemoveAllListeners();

        backGroundColor.color = EventColor(ev.colorid, true);
        // The title keeps its own alpha and takes only the RGB of the event's color.
        titleColor.color = new Color(EventColor(ev.colorid).r, EventColor(ev.colorid).g, EventColor(ev.colorid).b, titleColor.color.a);

        // a counts characters on the current line, i is the position in the summary, and s is the
        // last whitespace position seen. A line breaks at whitespace once a is past 30, where the
        // whitespace is replaced by the newline. If a passes 45 with no whitespace, a newline is
        // inserted after position s instead.
        int a = 0;
        int i = 0;
        int s = 0;
        txt_Summary.text = string.Empty;
        foreach (char da in ev.summary.ToCharArray())
        {
            if (char.IsWhiteSpace(da)) s = i;
            if (a > 30 && char.IsWhiteSpace(da))
            {
                a = 0;
                txt_Summary.text = txt_Summary.text + "\n";
            }
            else if (a > 45) { txt_Summary.text = txt_Summary.text.Insert(s + 1, "\n") + da; a = 0; }
            else txt_Summary.text = txt_Summary.text + da.ToString();
            i++;
            a++;
        }

        // An empty description hides its group. Otherwise the same wrapping runs with limits of 75
        // for a whitespace break and 85 for a forced break at the last whitespace.
        if (ev.description.Length == 0) { Group_Description.SetActive(false); }
        else
        {
            txt_Description.text = string.Empty;
            a = 0;
            i = 0;
            s = 0;
            foreach (char da in ev.description.ToCharArray())
            {
                if (char.IsWhiteSpace(da)) s = i;
                if (a > 75 && char.IsWhiteSpace(da))
                {
                    a = 0;
                    txt_Description.text = txt_Description.text + "\n";
                }
                else txt_Description.text = txt_Description.text + da.ToString();
                if (a > 85)
                {
                    txt_Description.text = txt_Description.text.Insert(s + 1, "\n");
                    a = 0;
                }
                i++;
                a++;
            }
        }

        txt_Creator.text = ev.creator.DisplayName;

        if (ev.created != null) txt_Created.text = ev.created.Value.ToShortDateString();
        // The date is passed as an unpadded "year-month-day" string, which ConvertToDateTime
        // accepts.
        txt_DateTime.text = Calendar.SetDate($"{ev.start.Year}-{ev.start.Month}-{ev.start.Day}");
        if (ev.hasTime) txt_DateTime.text += "\n" + $"{ev.start.Hour:00}:{ev.start.Minute:00} - {ev.end.Hour:00}:{ev.end.Minute:00}";

        // The link group is shown only when a link is stored.
        Group_DiscordLink.SetActive(ev.discordLink != null);
        currentEvent = ev;

        toggle_EventIsDone.isOn = AccountManager.settings.schoolCalendar.calendarEventsDone.Contains(ev.id);
        // The lambda captures this event's id, and SetEventDone reads the toggle state when the
        // value changes.
        toggle_EventIsDone.onValueChanged.AddListener((_) => { SetEventDone(ev.id); });

        InformationScreen.SetActive(true);
        StartCoroutine(Refresh(InformationScreen.GetComponentInChildren<VerticalLayoutGroup>()));
        StartCoroutine(Refresh(InformationScreen.GetComponentInChildren<VerticalLayoutGroup>()));
        StartCoroutine(Refresh(InformationScreen.GetComponentInChildren<VerticalLayoutGroup>()));
        StartCoroutine(Refresh(InformationScreen.GetComponentInChildren<VerticalLayoutGroup>()));
    }

    /// <summary>
    /// Adds or removes the id based on the toggle's current state, then saves all settings at once.
    /// </summary>
    public void SetEventDone(string id)
    {
        if (toggle_EventIsDone.isOn) AccountManager.settings.schoolCalendar.calendarEventsDone.Add(id);
        else AccountManager.settings.schoolCalendar.calendarEventsDone.Remove(id);

        AccountManager.Settings.Save(AccountManager.Settings.Type.all);
    }
    /// <summary>
    /// Maps the color id strings written by ModifyEvent to inspector colors; light picks the
    /// background variant. Any other id, including "8" and null, falls through to the Specific
    /// color.
    /// </summary>
    Color EventColor(string id, bool light = false)
    {
        if (light)
        {
            if (id == "10") return lightHausaufgabe;
            else if (id == "11") return lightTest;
            else if (id == "7") return lightErinnerung;
            else if (id == "5") return lightInformation;
            else if (id == "3") return lightVideokonferenz;
            else return lightSpecific;
        }
        else
        {
            if (id == "10") return colorHausaufgabe;
            else if (id == "11") return colorTest;
            else if (id == "7") return colorErinnerung;
            else if (id == "5") return colorInformation;
            else if (id == "3") return colorVideokonferenz;
            else return colorSpecific;
        }
    }
    /// <summary>
    /// Selects the enum value whose name equals the given string exactly. An unknown string leaves
    /// the previous selection unchanged. The title is then regenerated.
    /// </summary>
    public void SelectSubject(string subject)
    {
        foreach (var va in Enum.GetValues(typeof(EventSubjects))) if (subject == va.ToString()) selectedSubject = (EventSubjects)va;
        SetSummary();
    }
    public void SelectType(string type)
    {
        foreach (var va in Enum.GetValues(typeof(EventTypes))) if (type == va.ToString()) selectedType = (EventTypes)va;
        SetSummary();
    }
    /// <summary>
    /// Events for these subjects get color id "8" in ModifyEvent, whatever their type.
    /// </summary>
    string[] OptionalSubjects()
    {
        return new string[]
        {
                "Russisch",
                "Latein",
                "Französisch",
                "Nawi", // naturwissenschaften
                "Gewi", // gesellschaftswissenschaften
                "KüPro", // künstlerische Profilfach
                "Informatik",
        };
    }

    /// <summary>
    /// Generates the title from the selected subject and type. Without a subject, only Information,
    /// Videokonferenz and Erinnerung continue, and the others show a prompt. Type None becomes
    /// "Event". Information asks for a custom title and turns the custom-title toggle on.
    /// Videokonferenz turns timed mode on and every other type turns it off. For example,
    /// Mathematik with Hausaufgabe gives "Mathematik Hausaufgabe", and Erinnerung with no subject
    /// gives " Erinnerung" with a leading space.
    /// </summary>
    void SetSummary()
    {
        string subject = selectedSubject.ToString();
        string type = selectedType.ToString();
        if (selectedSubject == EventSubjects.None &&
            selectedType != EventTypes.Information &&
            selectedType != EventTypes.Videokonferenz &&
            selectedType != EventTypes.Erinnerung)
        {
            IF_Summary.text = LanguageManager.SetText("Wähle ein Fach", "Choose a subject");
            return;
        }



        if (selectedSubject == EventSubjects.None) subject = string.Empty;
        if (selectedType == EventTypes.None)
        {
            type = "Event";
            subject = selectedSubject.ToString();
            if (selectedSubject == EventSubjects.None) subject = string.Empty;
        }

        if (selectedType == EventTypes.Information)
        {
            IF_Summary.text = LanguageManager.SetText("Titel eingeben", "Enter title");
            toggle_UseCustomTitle.isOn = true;
            return;
        }
        else if (selectedType == EventTypes.Videokonferenz) toggle_HasTime.isOn = true;
        else toggle_HasTime.isOn = false;


        toggle_UseCustomTitle.isOn = false;


        IF_Summary.text = subject + " " + type;
    }
    /// <summary>
    /// Callback for the custom-title toggle. Turning it on keeps the typed title; turning it off
    /// regenerates the title.
    /// </summary>
    public void SetCustomSummary(bool isOn)
    {
        if (isOn) return;
        SetSummary();
    }
    /// <summary>
    /// Fills the form. Mode 0 uses a blank all-day event for tomorrow; other modes copy
    /// currentEvent, with 1 meaning edit and 2 meaning duplicate. The time fields are written only
    /// for timed events.
    /// </summary>
    public void SetUpModificationScreen(int mode)
    {
        EventData ev;
        if (mode == 0)
        {
            ev = new EventData()
            {
                summary = LanguageManager.SetText("Wähle ein Fach", "Choose a subject"),
                description = string.Empty,
                start = DateTime.Today.AddDays(1),
                end = DateTime.Today.AddDays(1),
                hasTime = false
            };
        }
        else ev = currentEvent;


        toggle_HasTime.isOn = ev.hasTime;
        toggle_UseCustomTitle.isOn = false;
        toggle_LinkDiscord.isOn = ev.discordLink != null;



        // Position der Screencontents resetern
        eventModifificationScreenContent.GetComponent<RectTransform>().position = new Vector3(0, 0, 0);
        // Scrolls the type and subject lists back to the origin, like the main content above.
        eventModifificationScreenSubjectContent.GetComponent<RectTransform>().position = new Vector3(0, 0, 0);
        eventModifificationScreenTypeContent.GetComponent<RectTransform>().position = new Vector3(0, 0, 0);




        //Default-Values der Inputfields setzen
        IF_Description.text = ev.description;
        // In mode 0 this is the subject prompt, which ModifyEvent rejects as a title until a
        // subject or custom title replaces it.
        IF_Summary.text = ev.summary;

        IF_Date_Year.text = ev.start.Year.ToString();
        IF_Date_Month.text = ev.start.Month.ToString();
        IF_Date_Day.text = ev.start.Day.ToString();
        if (ev.hasTime)
        {
            IF_Time_HourFrom.text = ev.start.Hour.ToString();
            IF_Time_MinuteFrom.text = $"{ev.start.Minute:00}";

            IF_Time_HourTo.text = ev.end.Hour.ToString();
            IF_Time_MinuteTo.text = $"{ev.end.Minute:00}";
        }
        IF_DiscordLink_Channel.text = string.Empty;
        IF_DiscordLink_Message.text = string.Empty;

        // Reverses the link built in ModifyEvent. It strips the prefix and a trailing slash, then
        // splits on the last slash into channel and message ids; without a slash the whole
        // remainder is the channel.
        if (mode != 0 && ev.discordLink != null)
        {
            string id = ev.discordLink.Replace("discord://discord.com/channels/YOUR_GUILD_ID/", string.Empty);
            if (id.EndsWith("/")) id = id.Remove(id.Length - 1);
            if (id.Contains("/"))
            {
                print(id);
                IF_DiscordLink_Channel.text = id.Remove(id.LastIndexOf("/"));
                IF_DiscordLink_Message.text = id.Substring(id.LastIndexOf("/") + 1);
            }
            else IF_DiscordLink_Channel.text = id;
        }
        txt_Error.text = string.Empty;


        if (mode == 0) txt_title.text = LanguageManager.SetText("Erstellen", "Create");
        if (mode == 1) txt_title.text = LanguageManager.SetText("Bearbeiten", "Edit");
        if (mode == 2) txt_title.text = LanguageManager.SetText("Duplizieren", "Duplicate");



        if (mode != 0)
        {
            // Recovers the type and subject by substring match on the title. Values are tried in
            // declaration order and the last match wins; if nothing matches, the earlier selection
            // stays.
            foreach (var va in Enum.GetValues(typeof(EventTypes))) if (currentEvent.summary.Contains(va.ToString())) selectedType = (EventTypes)va;
            foreach (var va in Enum.GetValues(typeof(EventSubjects))) if (currentEvent.summary.Contains(va.ToString())) selectedSubject = (EventSubjects)va;
        }


        // Only edit mode labels the button "Save"; create and duplicate both create a new event.
        txt_btSaveCreateEvent.text = mode == 1 ? LanguageManager.SetText("Speichern", "Save") : LanguageManager.SetText("Erstellen", "Create");
    }



    /// <summary>
    /// Validates the form, builds EventData and sends it: mode 1 updates currentEvent's id, and any
    /// other mode inserts a new event. Each failed check writes txt_Error, hides the loading image
    /// and returns. On success it reloads the list, closes the form and resets it to create
    /// defaults. Checks run in this order: a title with a non-whitespace character; a description
    /// unless the type is Erinnerung, Information or Videokonferenz or a custom title is used; a
    /// title that is not one of the prompts.
    /// </summary>
    async public Task ModifyEvent(int mode)
    {
        image_Loading.SetActive(true);
        await Task.Delay(1);


        /// String-Checks
        if (IF_Summary.text.Where(c => !char.IsWhiteSpace(c)).ToArray().Length < 1)
        {
            txt_Error.text = LanguageManager.SetText("Titel zu kurz", "Title too short");
            image_Loading.SetActive(false);
            return;
        }
        else if (IF_Description.text.Where(c => !char.IsWhiteSpace(c)).ToArray().Length < 1 &&
            selectedType != EventTypes.Erinnerung &&
            selectedType != EventTypes.Information &&
            selectedType != EventTypes.Videokonferenz &&
            !toggle_UseCustomTitle.isOn)
        {

            txt_Error.text = LanguageManager.SetText("Beschreibung zu kurz", "Description too short");
            image_Loading.SetActive(false);
            return;
        }
        else if (IF_Summary.text == "Enter title" || IF_Summary.text == "Titel eingeben" || IF_Summary.text == "Wähle ein Fach" || IF_Summary.text == "Choose a subject")
        {
            txt_Error.text = LanguageManager.SetText("Gib einen Titel an", "Enter a title");
            image_Loading.SetActive(false);
            return;
        }



        // A linked channel id must be exactly 18 characters and a message id either 18 or empty.
        // An empty message still leaves a trailing slash in the link, which
        // SetUpModificationScreen strips when reading it back.
        string discordLink = string.Empty;
        if (toggle_LinkDiscord.isOn)
        {
            if (IF_DiscordLink_Channel.text.Length != 18)
            {
                txt_Error.text = LanguageManager.SetText("Ungültige Channel ID", "Invalid Channel ID");
                image_Loading.SetActive(false);
                return;
            }
            else if ((IF_DiscordLink_Message.text.Length != 18 && IF_DiscordLink_Message.text.Length != 0))
            {
                txt_Error.text = LanguageManager.SetText("Ungültige Message ID", "Invalid Message ID");
                image_Loading.SetActive(false);
                return;
            }
            else if (IF_DiscordLink_Message.text.Length != 0 && IF_DiscordLink_Channel.text.Length != 18)
            {
                txt_Error.text = LanguageManager.SetText("Gib eine Channel ID an", "Specify a Channel ID");
                image_Loading.SetActive(false);
                return;
            }
            discordLink = "discord://discord.com/channels/YOUR_GUILD_ID/" + IF_DiscordLink_Channel.text + "/" + IF_DiscordLink_Message.text;
        }
        string colorId = string.Empty;
        // The type sets the color id: Hausaufgabe "10", LK, KA and TÜ "11", Erinnerung "7",
        // Information "5", Videokonferenz "3", and anything else "8". EventColor maps these back
        // to the colors.
        if (selectedType == EventTypes.Hausaufgabe) colorId = "10";
        else if (selectedType == EventTypes.LK || selectedType == EventTypes.KA || selectedType == EventTypes.TÜ) colorId = "11";
        else if (selectedType == EventTypes.Erinnerung) colorId = "7";
        else if (selectedType == EventTypes.Information) colorId = "5";
        else if (selectedType == EventTypes.Videokonferenz) colorId = "3";
        else colorId = "8";

        if (OptionalSubjects().Contains(selectedSubject.ToString())) colorId = "8";

        DateTime start;
        DateTime end;
        // Non-numeric input makes int.Parse throw, and out-of-range values such as month 13 make
        // the DateTime constructor throw; both end up in the catch. All-day events get the same
        // date as start and end.
        try
        {
            if (toggle_HasTime.isOn)
            {
                start = new DateTime(int.Parse(IF_Date_Year.text), int.Parse(IF_Date_Month.text), int.Parse(IF_Date_Day.text), int.Parse(IF_Time_HourFrom.text), int.Parse(IF_Time_MinuteFrom.text), 00);
                end = new DateTime(int.Parse(IF_Date_Year.text), int.Parse(IF_Date_Month.text), int.Parse(IF_Date_Day.text), int.Parse(IF_Time_HourTo.text), int.Parse(IF_Time_MinuteTo.text), 00);

            }
            else
            {
                start = new DateTime(int.Parse(IF_Date_Year.text), int.Parse(IF_Date_Month.text), int.Parse(IF_Date_Day.text));
                end = new DateTime(int.Parse(IF_Date_Year.text), int.Parse(IF_Date_Month.text), int.Parse(IF_Date_Day.text));
            }
        }
        catch
        {
            txt_Error.text = LanguageManager.SetText("Ungültige Zeitangabe", "Invalid time specification");
            image_Loading.SetActive(false);
            return;
        }





        // An end before the start is rejected. For example, 10:30 to 10:00 on one day is refused,
        // while equal times are allowed.
        if (end < start)
        {
            txt_Error.text = LanguageManager.SetText("Eventende kann nicht vor dem Eventstart liegen", "End of the Event cannot be before the start of the Event");
            image_Loading.SetActive(false);

            return;
        }

        if (mode != 1)
        {
            EventData newEvent = new EventData();
            newEvent.summary = IF_Summary.text;
            newEvent.description = IF_Description.text;
            newEvent.colorid = colorId;
            newEvent.start = start;
            newEvent.end = end;
            newEvent.discordLink = discordLink;
            newEvent.hasTime = toggle_HasTime.isOn;


            if ((await Calendar.CreateEvent(newEvent)).exceptionOccured) { image_Loading.SetActive(false); return; }
        }
        else if (mode == 1)
        {
            // Same fields as a new event plus the id of the event being edited, which Update
            // needs.
            EventData newEvent = new EventData();
            newEvent.summary = IF_Summary.text;
            newEvent.description = IF_Description.text;
            newEvent.colorid = colorId;
            newEvent.start = start;
            newEvent.end = end;
            newEvent.discordLink = discordLink;
            newEvent.id = currentEvent.id;
            newEvent.hasTime = toggle_HasTime.isOn;


            if ((await Calendar.EditEvent(newEvent)).exceptionOccured) { image_Loading.SetActive(false); return; }
        }

        // refresh true forces the reload even when the refresh span has not passed.
        await LoadCalendar(true);
        eventModifificationScreen.SetActive(false);
        SetUpModificationScreen(0);
        image_Loading.SetActive(false);
    }

    /// <summary>
    /// Deletes currentEvent, reloads the list and closes the detail screen. A failed delete,
    /// reported by flag, is turned into an exception so one catch handles both paths.
    /// </summary>
    public async Task DeleteEvent()
    {
        image_Loading.SetActive(true);
        await Task.Delay(1);

        try
        {
            if ((await Calendar.DeleteEvent(new EventData() { id = currentEvent.id })).exceptionOccured) throw new Exception();
        }
        catch
        {
            txt_Error.text = LanguageManager.SetText("Ein Fehler ist aufgetreten. Versuche es später erneut", "Something went wrong. Try again later");
            image_Loading.SetActive(false);
            return;
        }
        await LoadCalendar();
        InformationScreen.SetActive(false);
        image_Loading.SetActive(false);
    }

    /// <summary>
    /// Set by SetEventModifikation from the UI before the parameterless ModifyEvent runs.
    /// </summary>
    int eventModificationMode = 0; // 0 = create; 1 = edit; 2 = duplicate
    public void ModifyEvent()
    {
        ModifyEvent(eventModificationMode);
    }
    /// <summary>
    /// Resets the form only after edit or duplicate, so half-typed create input stays.
    /// </summary>
    public void ClearEventModificationScreen()
    {
        if (eventModificationMode == 0) return;
        SetUpModificationScreen(0);

    }
    public void DeleteCalendarEvent()
    {
        DeleteEvent();
    }
    public void SetEventModifikation(int mode)
    {
        eventModificationMode = mode;
    }





    /// <summary>
    /// UI entry point that starts the token-folder removal without awaiting it.
    /// </summary>
    public void DeleteCalendarData()
    {
        Calendar.DeleteCalendarData();
    }
}
