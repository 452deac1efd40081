/*
 * Converts raw fields of a Google Calendar event into an EventData record used by the Unity side.
 * Dates given without a time are parsed through CalendarManager.Calendar.ConvertToDateTime, and
 * hasTime records which form the start came in.
 */
using System;
using Google.Apis.Calendar.v3.Data;
using UnityEngine;

public class CalendarEvent : MonoBehaviour {
    public EventData eventData;

    /// <summary>
    /// The start and end values are resolved independently, so one can come from a DateTime and the
    /// other from its date string.
    /// </summary>
    public static EventData NewEvent(string id, string summary, string description, string colorid, string startDate, DateTime? startDateTime, string endDate, DateTime? endDateTime, Event.CreatorData creator, DateTime? created, string link, string discordLink)
    {
        DateTime start;
        if (!startDateTime.HasValue)
        {
            start = CalendarManager.Calendar.ConvertToDateTime(startDate);
        }
        else
        {
            start = startDateTime.Value;
        }
        DateTime end;
        if (!endDateTime.HasValue)
        {
            end = CalendarManager.Calendar.ConvertToDateTime(endDate);
        }
        else
        {
            end = endDateTime.Value;
        }
        // A creator with no display name gets the part of the email before the last '@'. This
        // mutates the passed creator object itself.
        if (creator.DisplayName == null)
        {
            creator.DisplayName = creator.Email.Remove(creator.Email.LastIndexOf("@"));
        }
        return new EventData
        {
            id = id,
            summary = summary,
            description = description,
            colorid = colorid,
            start = start,
            end = end,
            creator = creator,
            created = created,
            hasTime = startDateTime.HasValue,
            link = link,
            discordLink = discordLink
        };
    }
}

public class EventData {
    public string id;
    public string summary;
    public string description;
    public string colorid;
    public DateTime start;
    public DateTime end;
    public Event.CreatorData creator;
    public DateTime? created;
    public bool hasTime;
    /// <summary>
    /// NewEvent does not set isDone, so a new record starts with false.
    /// </summary>
    public bool isDone;
    public string link;
    public string discordLink;
}
