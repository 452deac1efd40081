// Stand-in for the web servers that the code names by fixed address (updates.example, discord.com,
// schoolserver.example): a setting maps https://<host>/<path> to <servers folder>/<host>/<path>, so the project's own
// WebClient and WebRequest code runs unchanged. A GET reads the file, a POST writes the body to it, a missing file refuses.
using System;
using System.IO;
using System.Net;

public static class Servers
{
    public static readonly string[] Hosts = { "updates.example", "discord.com", "schoolserver.example" };

    static bool registered;

    /// <summary>
    /// The folder that holds one folder per host (and the Google stand-in's calendar).
    /// </summary>
    public static string Folder { get; private set; }

    public static void Register(string folder)
    {
        Folder = Path.GetFullPath(folder);
        if (registered)
            return;
        registered = true;
        foreach (string host in Hosts)
            WebRequest.RegisterPrefix("https://" + host + "/", new FolderRequestCreator());
    }

    class FolderRequestCreator : IWebRequestCreate
    {
        public WebRequest Create(Uri uri)
        {
            return WebRequest.Create(new Uri(Path.Combine(Folder, uri.Host) + Uri.UnescapeDataString(uri.AbsolutePath)));
        }
    }
}
