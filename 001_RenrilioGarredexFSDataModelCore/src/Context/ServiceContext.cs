/*
 * Defines the context that accompanies service calls: identities, profiles, runtime properties, an
 * override-permission flag, a token and a locale, all mapped to XML. The Identity hierarchy of
 * BasicIdentity, RepositoryIdentity and SsoIdentity is tied to the serializer through XmlInclude,
 * so a List<Identity> can hold any of them. The collection properties of ServiceContext create
 * empty containers on first read, so callers can add to them without null checks. Clone walks the
 * context and asks each identity, profile, property set and override permission for its own Clone,
 * so the copy's lists can change independently.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Utils;
using System.Web;

namespace Renrilio.Garredex.FS.DataModel.Core.Context
{
    /// <summary>
    /// The XmlInclude attributes let XmlSerializer write and read these derived types where the
    /// base type is declared, marking each element with its actual type.
    /// </summary>
    [XmlIncludeAttribute(typeof(BasicIdentity))]
    [XmlIncludeAttribute(typeof(RepositoryIdentity))]
    [XmlTypeAttribute(Namespace = "http://context.core.datamodel.fs.garredex.renrilio.com/")]
    public abstract class Identity
    {
        /// <summary>
        /// Each subclass returns a new instance of its own type, and ServiceContext.Clone relies on
        /// this to copy Identities element by element.
        /// </summary>
        public abstract Identity Clone();
    }

    [XmlIncludeAttribute(typeof(SsoIdentity))]
    [XmlIncludeAttribute(typeof(RepositoryIdentity))]
    [XmlTypeAttribute(Namespace = "http://context.core.datamodel.fs.garredex.renrilio.com/")]
    public class BasicIdentity : Identity
    {
        private String userNameField;

        private String passwordField;

        public BasicIdentity()
        {
        }

        public BasicIdentity(String userName, String password)
        {
            this.userNameField = userName;
            this.passwordField = password;
        }

        /// <summary>
        /// The user name and password are both written as XML attributes of the identity element.
        /// </summary>
        [XmlAttributeAttribute("userName")]
        public string UserName
        {
            get
            {
                return this.userNameField;
            }
            set
            {
                this.userNameField = value;
            }
        }

        [XmlAttributeAttribute("password")]
        public string Password
        {
            get
            {
                return this.passwordField;
            }
            set
            {
                this.passwordField = value;
            }
        }

        public override Identity Clone()
        {
            return new BasicIdentity(this.UserName, this.passwordField);
        }
    }

    [XmlTypeAttribute(Namespace = "http://context.core.datamodel.fs.garredex.renrilio.com/")]
    public class RepositoryIdentity : BasicIdentity
    {
        private String repositoryNameField;

        private String domainField;

        public RepositoryIdentity()
        {
        }

        public RepositoryIdentity(String repositoryName, String userName, String password, String domain)
            : base(userName, password)
        {
            this.repositoryNameField = repositoryName;
            this.domainField = domain;
        }

        [XmlAttributeAttribute("repositoryName")]
        public string RepositoryName
        {
            get
            {
                return this.repositoryNameField;
            }
            set
            {
                this.repositoryNameField = value;
            }
        }

        [XmlAttributeAttribute("domain")]
        public string Domain
        {
            get
            {
                return this.domainField;
            }
            set
            {
                this.domainField = value;
            }
        }

        /// <summary>
        /// Passes all four values through the constructor, so the result is a RepositoryIdentity
        /// and not a plain BasicIdentity.
        /// </summary>
        public override Identity Clone()
        {
            return new RepositoryIdentity(this.repositoryNameField,
                this.UserName, this.Password, this.Domain);
        }
    }

    [XmlTypeAttribute(Namespace = "http://context.core.datamodel.fs.garredex.renrilio.com/")]
    public class OverridePermission
    {
        private bool enableUpdateInDormantStateField;

        [System.Xml.Serialization.XmlElementAttribute(Order = 0)]
        public bool EnableUpdateInDormantState
        {
            get
            {
                return this.enableUpdateInDormantStateField;
            }
            set
            {
                this.enableUpdateInDormantStateField = value;
            }
        }

        public OverridePermission()
        {
        }

        /// <summary>
        /// Copies the single flag, which is the object's only state.
        /// </summary>
        public OverridePermission Clone()
        {
            OverridePermission cloned = new OverridePermission();
            cloned.EnableUpdateInDormantState = EnableUpdateInDormantState;
            return cloned;
        }
    }

    [XmlTypeAttribute(Namespace = "http://context.core.datamodel.fs.garredex.renrilio.com/")]
    public class ServiceContext
    {
        private List<Identity> identitiesField;

        private List<Profile> profilesField;

        private PropertySet runtimePropertiesField;

        private string tokenField;

        private string localeField;

        private OverridePermission overridePermissionField;

        /// <summary>
        /// The Order values 0 to 3 fix the element sequence as Identities, Profiles,
        /// RuntimeProperties, OverridePermission. Token and Locale are attributes and take no
        /// order.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Identities", Order = 0)]
        public List<Identity> Identities
        {
            get
            {
                // Because of lazy creation the getter never returns null. A null stored by the
                // setter is replaced with a new empty list on the next read.
                if (identitiesField == null)
                {
                    identitiesField = new List<Identity>();
                }
                return this.identitiesField;
            }
            set
            {
                if (identitiesField == null)
                {
                    identitiesField = new List<Identity>();
                }
                // The assigned list is kept as given, including null, and is not copied.
                this.identitiesField = value;
            }
        }

        /// <summary>
        /// Goes through the RuntimeProperties getter, so the PropertySet is created on first use
        /// before Set is called.
        /// </summary>
        public void SetRuntimeProperty<T>(string name, T value)
        {
            this.RuntimeProperties.Set(name, value);
        }

        /// <summary>
        /// Matches on the exact runtime type name from ToString, so a profile whose class merely
        /// derives from t does not match. Returns the first match in list order, or null when none
        /// matches.
        /// </summary>
        public Profile GetProfile(System.Type t)
        {
            foreach (Profile profile in this.Profiles)
            {
                if (profile.GetType().ToString().Equals(t.ToString()))
                    return profile;
            }
            return null;
        }

        [System.Xml.Serialization.XmlElementAttribute("Profiles", Order = 1)]
        public List<Profile> Profiles
        {
            get
            {
                if (profilesField == null)
                {
                    profilesField = new List<Profile>();
                }
                return this.profilesField;
            }
            set
            {
                if (profilesField == null)
                {
                    profilesField = new List<Profile>();
                }
                this.profilesField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 2)]
        public PropertySet RuntimeProperties
        {
            get
            {
                // Created on first read. The setter may store null, which the next read replaces
                // with an empty PropertySet.
                if (runtimePropertiesField == null)
                {
                    runtimePropertiesField = new PropertySet();
                }
                return this.runtimePropertiesField;
            }
            set
            {
                this.runtimePropertiesField = value;
            }
        }

        /// <summary>
        /// Unlike the other members, this one has no default and stays null until set.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order = 3)]
        public OverridePermission OverridePermission
        {
            get
            {
                return this.overridePermissionField;
            }
            set
            {
                this.overridePermissionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute("token")]
        public string Token
        {
            get
            {
                return this.tokenField;
            }
            set
            {
                this.tokenField = value;
            }
        }

        [XmlAttributeAttribute("locale")]
        public string Locale
        {
            get
            {
                return this.localeField;
            }
            set
            {
                this.localeField = value;
            }
        }

        /// <summary>
        /// Token and Locale are strings and are shared. Identities and profiles are cloned one by
        /// one into the new context's own lists, and the property set and override permission are
        /// cloned when present.
        /// </summary>
        public ServiceContext Clone()
        {
            ServiceContext cloned = new ServiceContext();
            cloned.Token = this.Token;
            cloned.Locale = this.Locale;
            // Reading Identities here also creates an empty list on this instance if none existed.
            if (this.Identities != null)
            {
                foreach (Identity identity in this.Identities)
                    cloned.Identities.Add(identity.Clone());
            }
            foreach (Profile profile in this.Profiles)
            {
                cloned.Profiles.Add(profile.Clone());
            }
            if (this.RuntimeProperties != null)
            {
                cloned.RuntimeProperties = this.RuntimeProperties.Clone();
            }
            if (this.OverridePermission != null)
            {
                cloned.OverridePermission = this.OverridePermission.Clone();
            }
            return cloned;
        }
    }


    [XmlTypeAttribute(Namespace = "http://context.core.datamodel.fs.garredex.renrilio.com/")]
    public class SsoIdentity : BasicIdentity
    {
        private string ssoTypeField;

        private HttpRequest m_request;

        [System.Xml.Serialization.XmlAttributeAttribute("ssoType")]
        public string SsoType
        {
            get
            {
                return this.ssoTypeField;
            }
            set
            {
                this.ssoTypeField = value;
            }
        }

        public SsoIdentity() : base()
        {
        }

        public SsoIdentity(String userName, String password, String ssoType)
            : base(userName, password)
        {
            this.SsoType = ssoType;
        }

        /// <summary>
        /// Takes the user name from SsoIdentityUtil.GetUserNameHeaderValue(request) and the
        /// password from SsoIdentityUtil.GetCookieValue, using the cookie name from
        /// GetPasswordCookieName. It then sets a fixed ssoType and keeps the request.
        /// </summary>
        public SsoIdentity(HttpRequest request)
            : this(SsoIdentityUtil.GetUserNameHeaderValue(request),
            SsoIdentityUtil.GetCookieValue(SsoIdentityUtil.GetPasswordCookieName(), request), "rsa")
        {
            this.m_request = request;
        }

        /// <summary>
        /// Excluded from XML, so the request exists only in the in-memory object.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore] 
        public HttpRequest HttpRequest
        {
            get { return this.m_request; }
            set { this.m_request = value; }
        }

        /// <summary>
        /// The clone carries the user name, password and ssoType but not the request, so its
        /// HttpRequest is null.
        /// </summary>
        public override Identity Clone()
        {
            return new SsoIdentity(this.UserName, this.Password, this.SsoType);
        }
    }
}
