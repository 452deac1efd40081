/*
 * Reports errors and log events to a Discord webhook by building JSON embed payloads through
 * string concatenation and posting them with WebRequest. SendErrorReport flattens the exception
 * fields and user details into single-line strings and fires SendEmbed without using its result.
 * SendLogMessage reads the result and marks its send as necessary, so a failed send there opens
 * the error screen through ExceptionHandler.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net;
using System.Threading.Tasks;
using System.IO;

public class DiscordWebhook
{
    public static void SendErrorReport(ExceptionData data)
    {
        // Only the literal two-character sequence "/n" is replaced in the title and info text.
        // Real line breaks, quotes or backslashes there would break the JSON string.
        string exceptionMessage = (data.infoMessage ?? string.Empty).Trim().Replace("/n", " ");
        string title = (data.infoTitle ?? string.Empty).Trim().Replace("/n", " ");
        // Quotes become spaces and backslashes become forward slashes, so the text can sit inside
        // a JSON string literal unescaped. For example, C:\a\"b becomes C:/a/ b.
        string exception = (data.exceptionMessage ?? string.Empty).Trim().Replace("/n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\"", " ").Replace("\\", "/");
        string stacktrace = (data.exceptionStackTrace ?? string.Empty).Trim().Replace("/n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\"", " ").Replace("\\", "/");
        // A 1020-character trace stays whole, while a 1021-character one is cut by Remove(1019) to
        // 1019 characters (indices 0 to 1018).
        if(stacktrace.Length > 1020)
        {
            stacktrace = stacktrace.Remove(1019);
        }
        // Reads AccountManager.settings directly, so a null settings, userdata or username throws
        // here before anything is sent.
        string user = $"{AccountManager.settings.userdata.username.Trim().Replace("/n", " ").Replace("\n", " ").Replace("\r", " ").Replace("\"", " ").Replace("\\", "/")} #{AccountManager.settings.identity.id} |  v{Application.version}  {Application.platform}";
        // This second pass also covers the id, version and platform parts, turning any double
        // quote in them into an apostrophe.
        user = user.Replace("\"", "'").Replace("\n", " ").Replace("\\", "/");

        // Values are spliced in without JSON escaping, so the cleanup above is what keeps the
        // payload valid. The footer carries the local date and time of sending.
        string escapedjson = @"{""username"": ""SchoolApp"",""embeds"": [{""title"": ""Automated Error Report"",""color"": 16711680,""fields"": [{""name"": """+title+@""",""value"": """+exceptionMessage+@""",""inline"": false},{""name"": ""Exception"",""value"": """+exception+@""",""inline"": false},{""name"": ""StackTrace"",""value"": """+stacktrace+@"""},{""name"": ""User"",""value"": """+user+@"""}],""footer"":{""text"": """+System.DateTime.Today.ToLongDateString()+" - " + System.DateTime.Now.ToLongTimeString() + @"""}}  ]}";
        
        SendEmbed(escapedjson);
    }

    public static ExceptionHandledData SendLogMessage(string title, string username, string id, string platform, string color)
    {
        // Title, username, id and platform are inserted raw, and color must be a bare number
        // string. .Result returns at once because SendEmbed contains no await and finishes before
        // returning its task.
        return SendEmbed(@"{""username"": ""SchoolApp"",""embeds"": [{""title"": """+title+@""",""color"": "+color+@",""fields"": [{""name"": ""Username"",""value"": """+username+@""",""inline"": ""true""},{""name"": ""ID"",""value"": """+id+@""",""inline"": ""true""},{""name"": ""Betriebssystem"",""value"": """+platform+@""",""inline"": ""true"" }           ]   }  ]}", true
        ).Result;
    }

    private static async Task<ExceptionHandledData> SendEmbed(string escapedjson, bool necessary = false)
    {
        Task.Delay(1);
        try
        {
            // The offline case is thrown on purpose so it takes the same catch path as a failed
            // request.
            if(!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() || Application.internetReachability == NetworkReachability.NotReachable)
            {
                throw new System.Exception();
            }
            WebRequest request = WebRequest.Create("https://discord.com/api/webhooks/WEBHOOK_ID/WEBHOOK_TOKEN");
            request.ContentType = "application/json";
            request.Method = "POST";

            using (var streamWriter = new StreamWriter(request.GetRequestStream()))
            {
                streamWriter.Write(escapedjson);
            }

            // GetResponse throws WebException on an HTTP error status, which also lands in the
            // catch. The response body is never read.
            var response = request.GetResponse();

            return new ExceptionHandledData { exceptionOccured = false };
        }
        catch (System.Exception e)
        {
            //Fehler bei Senden des Webhooks an den Entwickler, nur als Log: ein Error würde wieder einen Webhook senden
            Debug.Log("Sending Webhook failed | " + e.Message + " | " + e.StackTrace);
            
            // Error reports call this with necessary false, so a failed report never reopens the
            // error screen. Only SendLogMessage sends with necessary true.
            if (necessary)
            {
                ExceptionHandler.ShowErrorScreen(new ExceptionData() { infoTitle = LanguageManager.SetText("Verbindung fehlgeschlagen", "Connecting failed"), infoMessage = LanguageManager.SetText("Du brauchst für diesen Vorgang eine Internetverbindung", "You need a connection to the internet for that action"), exceptionMessage = e.Message, exceptionStackTrace = e.StackTrace});
            }
            return new ExceptionHandledData { exceptionOccured = true };
        }
    }
}
