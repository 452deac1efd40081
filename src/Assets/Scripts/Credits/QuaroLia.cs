/*
 * Keeps fixed Discord and website addresses plus a small in-memory list of developer records, and
 * opens them by passing URLs to Process.Start. The nested DiscordMinisterium class builds a user
 * link by appending a record's id to the users prefix. Its lookups scan the list in order and
 * return the first match or null. Website appends an optional suffix to its base address.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuaroLia
{
    public static readonly string invitationLink = "https://discord.gg/exampleinvite";
    public static readonly string ServerLink = "discord://discord.com/channels/100000000000000000";

    public static void OpenQuaroLia()
    {
        System.Diagnostics.Process.Start(ServerLink);
    }

    public static void OpenInvitation()
    {
        System.Diagnostics.Process.Start(invitationLink);
    }

    public class DiscordMinisterium
    {
        public static readonly string channelID = "discord://discord.com/channels/100000000000000000/100000000000000001/100000000000000002";
        public static readonly string userUrl = "discord://discord.com/users/"; 

        public static readonly Developer dev_ElviLix = new Developer {username = "ElviLix", discriminator = "0001", id = "200000000000000001" };

        public static readonly Developer dev_DorvaVo = new Developer { username = "DorvaVo", discriminator = "0002", id = "200000000000000002" };

        public static readonly Developer dev_Evmevan = new Developer { username = "Evmevan", discriminator = "0003", id = "200000000000000003" };

        public static readonly Developer dev_BockWurst = new Developer { username = "PixelFox", discriminator = "0004", id = "200000000000000004" };


        /// <summary>
        /// The list is built during static initialization, which runs in textual order, so the four
        /// readonly fields are already set here. The list field itself is not readonly and can be
        /// replaced or changed at runtime.
        /// </summary>
        public static List<Developer> developers = new List<Developer> { dev_ElviLix, dev_DorvaVo, dev_Evmevan, dev_BockWurst};

        public class Developer
        {
            public string username;
            public string discriminator;
            public string id;               //Userlink:  discord://discord.com/users/id
        }

        /// <summary>
        /// Matches the username string stored in each record, not the name of the static field that
        /// holds it. The comparison is exact and case-sensitive. With duplicate names, the earliest
        /// entry wins.
        /// </summary>
        public static Developer GetDeveloper(string name)
        {
            foreach (Developer dev in developers)
            {
                if (dev.username == name)
                {
                    return dev;
                }
            }
            return null;
        }

        /// <summary>
        /// Same linear scan as GetDeveloper, keyed on the id string instead; an unmatched id yields
        /// null.
        /// </summary>
        public static Developer GetDeveloperById(string id)
        {
            foreach (Developer dev in developers)
            {
                if (dev.id == id)
                {
                    return dev;
                }
            }
            return null;
        }

        public static void OpenDeveloper(Developer dev)
        {
            // A null record throws before Process.Start is reached, because dev.id is read first.
            System.Diagnostics.Process.Start(userUrl + dev.id);
        }

        public static void OpenDiscordMinisterium()
        {
            System.Diagnostics.Process.Start(channelID);
        }
    }
    public class Website
    {
        public static readonly string url = "https://team-site.example";

        public static void OpenWebsite(string args = "")
        {
            // With the default empty args, the base address opens as is. A suffix such as "/about"
            // is appended directly, so it must carry its own leading slash.
            System.Diagnostics.Process.Start(url + args);
        }
    }
}
