// Stand-in for NCMB.NCMBUser (NIFCLOUD mobile backend SDK): an NCMBObject of class "user" with sign
// up, log in and log out; the logged-in user is kept per device in ncmb_current_user.json.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

namespace NCMB
{
    public class NCMBUser : NCMBObject
    {
        internal const string UserClassName = "user";
        const string SessionFileName = "ncmb_current_user.json";

        static NCMBUser _currentUser;
        // The session file the current user was read from; another device folder means reading again.
        static string _sessionLoadedFrom;

        public NCMBUser() : base(UserClassName)
        {
        }

        /// <summary>
        /// The logged-in user of this device, or null. Read once from the device folder, so a later
        /// run of the same device is still logged in.
        /// </summary>
        public static NCMBUser CurrentUser
        {
            get
            {
                string path = SessionPath;
                if (path != _sessionLoadedFrom)
                {
                    _sessionLoadedFrom = path;
                    _currentUser = ReadSession(path);
                }
                return _currentUser;
            }
        }

        public string UserName
        {
            get { return ContainsKey("userName") ? (string)this["userName"] : null; }
            set { this["userName"] = value; }
        }

        /// <summary>Sent with the next sign-up or save; never read back from the server.</summary>
        public string Password { get; set; }

        public string SessionToken { get; private set; }

        public bool IsAuthenticated()
        {
            return !string.IsNullOrEmpty(SessionToken) && ReferenceEquals(this, _currentUser);
        }

        /// <summary>
        /// Registers this user (the user name must be new) and logs it in. Name and password must
        /// not be empty.
        /// </summary>
        public void SignUpAsync(Action<NCMBException> callback = null)
        {
            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
            {
                Deliver(callback, new NCMBException("E400003", "userName and password are required."));
                return;
            }
            NCMBException error = null;
            try
            {
                Dictionary<string, object> record = NCMBBackend.Save(UserClassName, null, CollectChanges(), "userName");
                Fill((string)record["objectId"], record);
                Password = null;
            }
            catch (NCMBException e)
            {
                error = e;
            }
            if (error != null)
            {
                Deliver(callback, error);
                return;
            }
            string token = NCMBBackend.NewId(25);
            MainThread.Post(() =>
            {
                SessionToken = token;
                SetCurrentUser(this);
                if (callback != null)
                {
                    callback(null);
                }
            });
        }

        /// <summary>
        /// Logs in by user name and password. A wrong pair fails with "Authentication error with
        /// ID/PASS incorrect.". The current user changes when the callback runs.
        /// </summary>
        public static void LogInAsync(string name, string password, Action<NCMBException> callback = null)
        {
            List<Dictionary<string, object>> found = NCMBBackend.Find(UserClassName, record =>
            {
                object storedName;
                object storedPassword;
                return record.TryGetValue("userName", out storedName) && storedName.Equals(name)
                    && record.TryGetValue("password", out storedPassword) && storedPassword.Equals(password);
            });
            if (found.Count == 0)
            {
                Deliver(callback, new NCMBException("E401002", "Authentication error with ID/PASS incorrect."));
                return;
            }
            NCMBUser user = (NCMBUser)FromRecord(UserClassName, found[0]);
            string token = NCMBBackend.NewId(25);
            MainThread.Post(() =>
            {
                user.SessionToken = token;
                SetCurrentUser(user);
                if (callback != null)
                {
                    callback(null);
                }
            });
        }

        /// <summary>Forgets the current user on this device when the callback runs (the next frame).</summary>
        public static void LogOutAsync(Action<NCMBException> callback = null)
        {
            MainThread.Post(() =>
            {
                if (_currentUser != null)
                {
                    _currentUser.SessionToken = null;
                }
                SetCurrentUser(null);
                if (callback != null)
                {
                    callback(null);
                }
            });
        }

        /// <summary>
        /// There is no mail here: with a user registered under that address the reset mail is only
        /// logged; with none it fails.
        /// </summary>
        public static void RequestPasswordResetAsync(string email, Action<NCMBException> callback = null)
        {
            List<Dictionary<string, object>> found = NCMBBackend.Find(UserClassName, record =>
            {
                object address;
                return record.TryGetValue("mailAddress", out address) && address.Equals(email);
            });
            if (found.Count == 0)
            {
                Deliver(callback, new NCMBException("E404001", "mailAddress is not registered."));
                return;
            }
            Debug.Log("NCMB stand-in: password reset mail for " + email);
            Deliver(callback, null);
        }

        internal override string UniqueKey
        {
            get { return "userName"; }
        }

        internal override bool IsReserved(string key)
        {
            return key == "password" || base.IsReserved(key);
        }

        internal override Dictionary<string, object> CollectChanges()
        {
            Dictionary<string, object> changes = base.CollectChanges();
            if (Password != null)
            {
                changes["password"] = Password;
            }
            return changes;
        }

        internal override void OnSaved()
        {
            Password = null;
            if (ReferenceEquals(this, _currentUser))
            {
                WriteSession();
            }
        }

        static string SessionPath
        {
            get { return Path.Combine(Application.persistentDataPath, SessionFileName); }
        }

        static void SetCurrentUser(NCMBUser user)
        {
            _sessionLoadedFrom = SessionPath;
            _currentUser = user;
            if (user != null)
            {
                user.WriteSession();
            }
            else if (File.Exists(_sessionLoadedFrom))
            {
                File.Delete(_sessionLoadedFrom);
            }
        }

        // Session file: {"objectId": "...", "sessionToken": "...", "fields": {...}}.
        void WriteSession()
        {
            Dictionary<string, object> session = new Dictionary<string, object>();
            session["objectId"] = ObjectId;
            session["sessionToken"] = SessionToken;
            session["fields"] = Fields;
            NCMBBackend.WriteFile(SessionPath, session);
        }

        static NCMBUser ReadSession(string path)
        {
            Dictionary<string, object> session = NCMBBackend.ReadFile(path);
            if (session == null)
            {
                return null;
            }
            NCMBUser user = new NCMBUser();
            user.Fill(session["objectId"] as string, (Dictionary<string, object>)session["fields"]);
            user.SessionToken = session["sessionToken"] as string;
            return user;
        }
    }
}
