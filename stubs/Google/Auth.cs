// Stand-in for Google sign-in (Google.Apis.Auth, Google.Apis.Util.Store): no browser and no Google server here.
// AuthorizeAsync signs the user in at once from the client secrets and keeps a token in the FileDataStore folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Util.Store;
using Newtonsoft.Json.Linq;

namespace Google.Apis.Http
{
    public interface IConfigurableHttpClientInitializer
    {
    }
}

namespace Google.Apis.Util.Store
{
    public interface IDataStore
    {
    }

    public class FileDataStore : IDataStore
    {
        /// <summary>
        /// fullPath is ignored in this stub, and the folder is used as given. Google's
        /// FileDataStore puts a folder that is not a full path under the user's application-data
        /// folder.
        /// </summary>
        public FileDataStore(string folder, bool fullPath)
        {
            FolderPath = folder;
        }

        public string FolderPath { get; }
    }
}

namespace Google.Apis.Auth.OAuth2
{
    public class ClientSecrets
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
    }

    public class GoogleClientSecrets
    {
        public ClientSecrets Secrets { get; set; }

        /// <summary>
        /// Reads the client secrets JSON of an installed (or web) application.
        /// </summary>
        public static GoogleClientSecrets Load(Stream stream)
        {
            JObject json = JObject.Parse(new StreamReader(stream).ReadToEnd());
            // Only the "installed" section is read here, while Google's loader also accepts a
            // "web" section.
            JToken app = json["installed"];
            return new GoogleClientSecrets { Secrets = new ClientSecrets { ClientId = (string)app["client_id"], ClientSecret = (string)app["client_secret"] } };
        }
    }

    public class UserCredential : Google.Apis.Http.IConfigurableHttpClientInitializer
    {
        public UserCredential(string userId)
        {
            UserId = userId;
        }

        public string UserId { get; }

        public string Email
        {
            get { return UserId + "@example.com"; }
        }
    }

    public static class GoogleWebAuthorizationBroker
    {
        /// <summary>
        /// Signs the user in without a browser and keeps the token in the data store's folder, created here.
        /// </summary>
        public static Task<UserCredential> AuthorizeAsync(ClientSecrets clientSecrets, IEnumerable<string> scopes, string user, CancellationToken taskCancellationToken, IDataStore dataStore = null)
        {
            if (string.IsNullOrEmpty(clientSecrets?.ClientId) || string.IsNullOrEmpty(clientSecrets.ClientSecret))
                throw new ArgumentException("Client secrets are missing their id or secret.");
            if (dataStore is FileDataStore store)
            {
                Directory.CreateDirectory(store.FolderPath);
                var token = new JObject { ["access_token"] = Guid.NewGuid().ToString("N"), ["scope"] = string.Join(" ", scopes), ["issued"] = DateTime.Now };
                File.WriteAllText(Path.Combine(store.FolderPath, "Google.Apis.Auth.OAuth2.Responses.TokenResponse-" + user), token.ToString());
            }
            return Task.FromResult(new UserCredential(user));
        }
    }
}

namespace Google.Apis.Services
{
    public abstract class BaseClientService
    {
        public class Initializer
        {
            public Google.Apis.Http.IConfigurableHttpClientInitializer HttpClientInitializer { get; set; }
            public string ApplicationName { get; set; }
        }

        protected BaseClientService(Initializer initializer)
        {
            HttpClientInitializer = initializer.HttpClientInitializer;
        }

        internal Google.Apis.Http.IConfigurableHttpClientInitializer HttpClientInitializer { get; }
    }
}
