// Stand-in for the Google Calendar API client (Google.Apis.Calendar.v3), which is not served here.
// Events live in a JSON file under the stand-in servers' folder (see stubs/Servers.cs); the server sets ids,
// HtmlLink, Creator and Created, keeps no empty field, and List filters and orders as Google does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Services;
using Newtonsoft.Json;

namespace Google.Apis.Calendar.v3.Data
{
    public class EventDateTime
    {
        public string Date { get; set; }
        public DateTime? DateTime { get; set; }
    }

    public class Event
    {
        public class CreatorData
        {
            public string DisplayName { get; set; }
            public string Email { get; set; }
        }

        public string Id { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public string ColorId { get; set; }
        public string Location { get; set; }
        public string HtmlLink { get; set; }
        public EventDateTime Start { get; set; }
        public EventDateTime End { get; set; }
        public CreatorData Creator { get; set; }
        public DateTime? Created { get; set; }
    }

    public class Events
    {
        public IList<Event> Items { get; set; }
    }
}

namespace Google.Apis.Calendar.v3
{
    public class CalendarService : BaseClientService
    {
        public static class Scope
        {
            public const string Calendar = "https://www.googleapis.com/auth/calendar";
        }

        public CalendarService(Initializer initializer) : base(initializer)
        {
            Events = new EventsResource(this);
        }

        public EventsResource Events { get; }
    }

    public class EventsResource
    {
        readonly CalendarService service;

        internal EventsResource(CalendarService service)
        {
            this.service = service;
        }

        public class Request<T>
        {
            readonly Func<T> run;

            internal Request(Func<T> run)
            {
                this.run = run;
            }

            public T Execute()
            {
                return run();
            }
        }

        public class ListRequest
        {
            public enum OrderByEnum
            {
                StartTime
            }

            internal EventsResource resource;
            internal string calendarId;
            public DateTime? TimeMin { get; set; }
            public DateTime? TimeMax { get; set; }
            /// <summary>
            /// ShowDeleted and SingleEvents are never read in this stub. Google's server uses them
            /// to include cancelled events and to expand recurring ones, and it refuses OrderBy
            /// StartTime unless SingleEvents is true.
            /// </summary>
            public bool? ShowDeleted { get; set; }
            public bool? SingleEvents { get; set; }
            public int? MaxResults { get; set; }
            public OrderByEnum? OrderBy { get; set; }

            /// <summary>
            /// Events that end after TimeMin and start before TimeMax, ordered by start, at most MaxResults.
            /// </summary>
            public Events Execute()
            {
                IEnumerable<Event> items = resource.Load(calendarId)
                    .Where(e => TimeMin == null || EndOf(e) > TimeMin)
                    .Where(e => TimeMax == null || StartOf(e) < TimeMax);
                if (OrderBy == OrderByEnum.StartTime)
                    items = items.OrderBy(StartOf);
                if (MaxResults != null)
                    items = items.Take(MaxResults.Value);
                return new Events { Items = items.ToList() };
            }
        }

        static DateTime StartOf(Event e)
        {
            return e.Start.DateTime ?? DateTime.Parse(e.Start.Date);
        }

        static DateTime EndOf(Event e)
        {
            DateTime end = e.End.DateTime ?? DateTime.Parse(e.End.Date);
            return e.End.DateTime == null && end <= StartOf(e) ? StartOf(e).AddDays(1) : end;
        }

        public ListRequest List(string calendarId)
        {
            return new ListRequest { resource = this, calendarId = calendarId };
        }

        public Request<Event> Insert(Event body, string calendarId)
        {
            return new Request<Event>(() =>
            {
                List<Event> events = Load(calendarId);
                var credential = (UserCredential)service.HttpClientInitializer;
                // The caller's body is filled in and returned as it is here, whereas Google's
                // client returns a new Event read from the server's answer.
                body.Id = Guid.NewGuid().ToString("N");
                body.HtmlLink = "https://www.google.com/calendar/event?eid=" + body.Id;
                body.Creator = new Event.CreatorData { Email = credential.Email };
                body.Created = DateTime.Now;
                events.Add(Clean(body));
                Save(calendarId, events);
                return body;
            });
        }

        public Request<Event> Update(Event body, string calendarId, string eventId)
        {
            return new Request<Event>(() =>
            {
                List<Event> events = Load(calendarId);
                Event old = Find(events, eventId);
                body.Id = old.Id;
                body.HtmlLink = old.HtmlLink;
                body.Creator = old.Creator;
                body.Created = old.Created;
                events[events.IndexOf(old)] = Clean(body);
                Save(calendarId, events);
                return body;
            });
        }

        public Request<string> Delete(string calendarId, string eventId)
        {
            return new Request<string>(() =>
            {
                List<Event> events = Load(calendarId);
                events.Remove(Find(events, eventId));
                Save(calendarId, events);
                return string.Empty;
            });
        }

        static Event Find(List<Event> events, string eventId)
        {
            // Here, as for a missing login, errors are plain Exceptions carrying the error text,
            // whereas Google's client throws GoogleApiException.
            return events.FirstOrDefault(e => e.Id == eventId) ?? throw new Exception("Google.Apis.Requests.RequestError\nNot Found [404]");
        }

        static Event Clean(Event e)
        {
            if (string.IsNullOrEmpty(e.Description))
                e.Description = null;
            if (string.IsNullOrEmpty(e.Location))
                e.Location = null;
            return e;
        }

        string FilePath(string calendarId)
        {
            if (service.HttpClientInitializer == null)
                throw new Exception("Google.Apis.Requests.RequestError\nLogin Required [401]");
            if (Servers.Folder == null)
                throw new System.Net.WebException("No connection to www.googleapis.com");
            return Path.Combine(Servers.Folder, "www.googleapis.com", "calendar", calendarId + ".json");
        }

        internal List<Event> Load(string calendarId)
        {
            string path = FilePath(calendarId);
            return File.Exists(path) ? JsonConvert.DeserializeObject<List<Event>>(File.ReadAllText(path)) : new List<Event>();
        }

        void Save(string calendarId, List<Event> events)
        {
            string path = FilePath(calendarId);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(events, Formatting.Indented, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }));
        }
    }
}
