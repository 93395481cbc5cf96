/*
 * Holds the XML-mapped state of one activity: session and deployment identifiers, the auto-close
 * and closed flags, and a set of HTTP cookies keyed by cookie name. The session id has no field of
 * its own. It lives as the JSESSIONID entry in the cookie map, so SessionId and AddCookies read
 * and write the same store, and a later cookie with that name replaces the session id. Clone
 * builds a new instance through the five-argument constructor, then copies the remaining fields
 * and every cookie.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using System.Net;

namespace Renrilio.Garredex.FS.DataModel.Core.Content
{
    [XmlTypeAttribute(Namespace = "http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public class ActivityInfo
    {
        private string initiatorSessionIdField;

        private string activityIdField;

        private bool autoCloseConnectionField;

        private bool closedField;

        private string targetDeploymentIdField;

        private string initiatorDeploymentIdField;

        /// <summary>
        /// Keyed by Cookie.Name with the default ordinal, case-sensitive comparer, so each exact
        /// name has one entry. The field is private, so XmlSerializer does not write it; after an
        /// XML round trip only the JSESSIONID cookie returns, rebuilt through the sessionId
        /// attribute.
        /// </summary>
        private IDictionary<String, Cookie> cookies = new Dictionary<String, Cookie>();

        public static readonly string UCF_ACTIVITY = "ucf-session-id";

        /// <summary>
        /// Returns the dictionary's live value collection, not a copy, so cookies added later show
        /// up in it.
        /// </summary>
        public ICollection<Cookie> GetCookies()
        {
            return cookies.Values;
        }

        /// <summary>
        /// Later cookies win: an entry with the same name is removed before the new one is added,
        /// so passing two cookies named A keeps the second. The Cookie objects are stored as given,
        /// not copied.
        /// </summary>
        public void AddCookies(params Cookie[] cookies)
        {
            foreach (Cookie cookie in cookies)
            {
                if (this.cookies.ContainsKey(cookie.Name))
                {
                    this.cookies.Remove(cookie.Name);
                }
                this.cookies.Add(cookie.Name, cookie);
            }
        }

        /// <summary>
        /// Applies the same replace-by-name rule as the params overload to any collection, such as
        /// another instance's GetCookies().
        /// </summary>
        public void AddCookies(ICollection<Cookie> cookies)
        {
            foreach (Cookie cookie in cookies)
            {
                if (this.cookies.ContainsKey(cookie.Name))
                {
                    this.cookies.Remove(cookie.Name);
                }
                this.cookies.Add(cookie.Name, cookie);
            }
        }

        public ActivityInfo()
        {
            this.AutoCloseConnection = AutoCloseConnection = true;
        }

        public ActivityInfo(bool autoCloseConnection)
        {
            this.AutoCloseConnection = autoCloseConnection;
        }

        /// <summary>
        /// SessionId is set through its property, so a non-null sessionId becomes a JSESSIONID
        /// cookie and a null one adds no cookie.
        /// </summary>
        public ActivityInfo(string sessionId, string initiatorSessionId, string activityId, string targetDeploymentId, bool autoCloseConnection)
        {
            SessionId = sessionId;
            InitiatorSessionId = initiatorSessionId;
            ActivityId = activityId;
            TargetDeploymentId = targetDeploymentId;
            AutoCloseConnection = autoCloseConnection;
        }

        public ActivityInfo(string sessionId, string initiatorSessionId, string activityId, string targetDeploymentId)
        {
            this.AutoCloseConnection = AutoCloseConnection = true;
            SessionId = sessionId;
            ActivityId = activityId;
            InitiatorSessionId = initiatorSessionId;
            TargetDeploymentId = targetDeploymentId;
        }

        /// <summary>
        /// The copy shares the Cookie objects with this instance, so changing a Cookie's Value
        /// through either one shows in both.
        /// </summary>
        public ActivityInfo Clone()
        {
            ActivityInfo cloned = new ActivityInfo(
                this.SessionId,
                this.InitiatorSessionId,
                this.ActivityId,
                this.TargetDeploymentId,
                this.AutoCloseConnection);
            cloned.InitiatorDeploymentId = this.InitiatorDeploymentId;
            cloned.Closed = this.Closed;
            if (this.GetCookies() != null)
            {
                // Copies all cookies and replaces the JSESSIONID cookie that the constructor just
                // created with the original Cookie object.
                cloned.AddCookies(this.GetCookies());
            }
            return cloned;
        }

        [XmlAttribute("sessionId")]
        public string SessionId
        {
            get
            {
                // Searches the cookies one by one for a name equal to JSESSIONID and returns null
                // when there is none.
                foreach (Cookie cookie in cookies.Values)
                {
                    if (string.Compare("JSESSIONID", cookie.Name) == 0)
                    {
                        return cookie.Value;
                    }
                }
                return null;
            }
            set
            {
                // A null value removes the session cookie; any other value replaces it. For
                // example, setting "abc" and then "def" leaves one JSESSIONID cookie whose value
                // is def.
                if (value == null)
                {
                    if (cookies.ContainsKey("JSESSIONID"))
                    {
                        this.cookies.Remove("JSESSIONID");
                    }
                }
                else
                {
                    this.AddCookies(new Cookie("JSESSIONID", value));
                }
            }
        }

        [XmlAttribute("initiatorSessionId")]
        public string InitiatorSessionId
        {
            get
            {
                return this.initiatorSessionIdField;
            }
            set
            {
                this.initiatorSessionIdField = value;
            }
        }

        [XmlAttribute("activityId")]
        public string ActivityId
        {
            get
            {
                return this.activityIdField;
            }
            set
            {
                this.activityIdField = value;
            }
        }

        [XmlAttribute("autoCloseConnection")]
        public bool AutoCloseConnection
        {
            get
            {
                return this.autoCloseConnectionField;
            }
            set
            {
                this.autoCloseConnectionField = value;
            }
        }

        [XmlAttribute("closed")]
        public bool Closed
        {
            get
            {
                return this.closedField;
            }
            set
            {
                this.closedField = value;
            }
        }

        [XmlAttribute("targetDeploymentId")]
        public string TargetDeploymentId
        {
            get
            {
                return this.targetDeploymentIdField;
            }
            set
            {
                this.targetDeploymentIdField = value;
            }
        }

        [XmlAttribute("initiatorDeploymentId")]
        public string InitiatorDeploymentId
        {
            get
            {
                return this.initiatorDeploymentIdField;
            }
            set
            {
                this.initiatorDeploymentIdField = value;
            }
        }
    }



}
