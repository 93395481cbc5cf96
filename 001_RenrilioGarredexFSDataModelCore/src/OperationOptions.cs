/*
 * Bundles the options for an operation: a property set, a list of profiles and an optional
 * override permission, all serializable to XML. Each typed profile property is a view onto the
 * single Profiles list. It finds its profile by exact runtime type through GetProfile and stores
 * one through SetProfile. Reading such a property adds a new default profile when none of that
 * type exists, so a read changes what gets serialized. Properties and Profiles are created on
 * first read, so code may add to them straight away.
 */
using Renrilio.Garredex.FS.DataModel.Core.Context;
using Renrilio.Garredex.FS.DataModel.Core.Profiles;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Renrilio.Garredex.FS.DataModel.Core
{
    [XmlType(Namespace = "http://core.datamodel.fs.garredex.renrilio.com/")]
    public class OperationOptions
    {
        private PropertySet propertiesField;
        private List<Profile> profilesField;
        private OverridePermission overridePermissionField;

        #region constructors
        /// <summary>
        /// If null is assigned, including through the constructor, the next read replaces it with a
        /// new empty set.
        /// </summary>
        [XmlElement("Properties")]
        public PropertySet Properties
        {
            get
            {
                if (propertiesField == null)
                {
                    propertiesField = new PropertySet();
                }

                return this.propertiesField;
            }
            set
            {
                this.propertiesField = value;
            }
        }

        /// <summary>
        /// The list holds at most one profile per runtime type only while all additions go through
        /// SetProfile or the typed properties. Adding to this list directly can create duplicates,
        /// and then GetProfile returns the first one.
        /// </summary>
        [XmlElement("Profiles")]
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
                this.profilesField = value;
            }
        }

        /// <summary>
        /// Not created on read; stays null unless supplied.
        /// </summary>
        [XmlElement("OverridePermission")]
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

        public OperationOptions() : base()
        {
        }

        /// <summary>
        /// Passes null as the override permission.
        /// </summary>
        public OperationOptions(PropertySet properties, params Profile[] profiles) : this(properties, null, profiles)
        {
        }

        public OperationOptions(PropertySet properties, OverridePermission overridePermission, params Profile[] profiles)
            : this()
        {
            this.Properties = properties;
            this.OverridePermission = overridePermission;
            // Copies the params array into a new list. Calling with no profiles gives an empty
            // list, while passing a null array explicitly makes the List constructor throw
            // ArgumentNullException.
            this.Profiles = new List<Profile>(profiles);
        }
        #endregion
        /// <summary>
        /// Stores the value under name in the property set, creating the set first if needed; how a
        /// repeated name is handled depends on PropertySet.Set.
        /// </summary>
        public void SetOperationProperty<T>(string name, T value)
        {
            this.Properties.Set<T>(name, value);
        }

        [XmlIgnore]
        public CreateProfile CreateProfile
        {
            get
            {
                // GetProfile matches the exact runtime type, so a subclass of CreateProfile
                // already in the list is not found here, and a plain CreateProfile gets added
                // beside it. The cast cannot fail, because GetProfile returns only an instance of
                // exactly this type, or null.
                CreateProfile ret = (CreateProfile)GetProfile(typeof(CreateProfile));
                if (ret == null)
                {
                    ret = new CreateProfile();
                    // The new profile is added before it is returned, so changes a caller makes to
                    // the returned object land in Profiles without a call to the setter. Reading
                    // the property twice returns the same instance, not a second one.
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                // Replaces any existing CreateProfile rather than adding a second one. Assigning
                // null does nothing, so the setter cannot remove the profile.
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public VdmUpdateProfile VdmUpdateProfile
        {
            get
            {
                // Same find-or-create pattern as every other typed profile property below: each
                // getter looks up its own type and appends a default instance when it is absent,
                // and each setter delegates to SetProfile.
                VdmUpdateProfile ret = (VdmUpdateProfile)GetProfile(typeof(VdmUpdateProfile));
                if (ret == null)
                {
                    ret = new VdmUpdateProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public VdmRetrieveProfile VdmRetrieveProfile
        {
            get
            {
                VdmRetrieveProfile ret = (VdmRetrieveProfile)GetProfile(typeof(VdmRetrieveProfile));
                if (ret == null)
                {
                    ret = new VdmRetrieveProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public LifecycleExecutionProfile LifecycleExecutionProfile
        {
            get
            {
                LifecycleExecutionProfile ret = (LifecycleExecutionProfile)GetProfile(typeof(LifecycleExecutionProfile));
                if (ret == null)
                {
                    ret = new LifecycleExecutionProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public RichTextProfile RichTextProfile
        {
            get
            {
                RichTextProfile ret = (RichTextProfile)GetProfile(typeof(RichTextProfile));
                if (ret == null)
                {
                    ret = new RichTextProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public SearchProfile SearchProfile
        {
            get
            {
                SearchProfile ret = (SearchProfile)GetProfile(typeof(SearchProfile));
                if (ret == null)
                {
                    ret = new SearchProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public ClusteringProfile ClusteringProfile
        {
            get
            {
                ClusteringProfile ret = (ClusteringProfile)GetProfile(typeof(ClusteringProfile));
                if (ret == null)
                {
                    ret = new ClusteringProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public PropertyProfile PropertyProfile
        {
            get
            {
                PropertyProfile ret = (PropertyProfile)GetProfile(typeof(PropertyProfile));
                if (ret == null)
                {
                    ret = new PropertyProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public CheckinProfile CheckinProfile
        {
            get
            {
                CheckinProfile ret = (CheckinProfile)GetProfile(typeof(CheckinProfile));
                if (ret == null)
                {
                    ret = new CheckinProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public CheckoutProfile CheckoutProfile
        {
            get
            {
                CheckoutProfile ret = (CheckoutProfile)GetProfile(typeof(CheckoutProfile));
                if (ret == null)
                {
                    ret = new CheckoutProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public ContentProfile ContentProfile
        {
            get
            {
                ContentProfile ret = (ContentProfile)GetProfile(typeof(ContentProfile));
                if (ret == null)
                {
                    ret = new ContentProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public ContentTransferProfile ContentTransferProfile
        {
            get
            {
                ContentTransferProfile ret = (ContentTransferProfile)GetProfile(typeof(ContentTransferProfile));
                if (ret == null)
                {
                    ret = new ContentTransferProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public RelationshipProfile RelationshipProfile
        {
            get
            {
                RelationshipProfile ret = (RelationshipProfile)GetProfile(typeof(RelationshipProfile));
                if (ret == null)
                {
                    ret = new RelationshipProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }



        [XmlIgnore]
        public PermissionProfile PermissionProfile
        {
            get
            {
                PermissionProfile ret = (PermissionProfile)GetProfile(typeof(PermissionProfile));
                if (ret == null)
                {
                    ret = new PermissionProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public SchemaProfile SchemaProfile
        {
            get
            {
                SchemaProfile ret = (SchemaProfile)GetProfile(typeof(SchemaProfile));
                if (ret == null)
                {
                    ret = new SchemaProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public DeleteProfile DeleteProfile
        {
            get
            {
                DeleteProfile ret = (DeleteProfile)GetProfile(typeof(DeleteProfile));
                if (ret == null)
                {
                    ret = new DeleteProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public CopyProfile CopyProfile
        {
            get
            {
                CopyProfile ret = (CopyProfile)GetProfile(typeof(CopyProfile));
                if (ret == null)
                {
                    ret = new CopyProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }

        [XmlIgnore]
        public MoveProfile MoveProfile
        {
            get
            {
                MoveProfile ret = (MoveProfile)GetProfile(typeof(MoveProfile));
                if (ret == null)
                {
                    ret = new MoveProfile();
                    this.Profiles.Add(ret);
                }
                return ret;
            }
            set
            {
                SetProfile(value);
            }
        }


        #region profile helpers
        /// <summary>
        /// Replaces in place the first profile whose runtime type equals the argument's, keeping
        /// its position, and otherwise appends. Example: with Profiles holding CreateProfile A and
        /// SearchProfile B, setting CreateProfile C gives C, B; setting DeleteProfile D after that
        /// gives C, B, D.
        /// </summary>
        public void SetProfile(Profile profile)
        {
            if (profile == null)
            {
                // A null argument is ignored, leaving any existing profile of that kind in place.
                return;
            }

            for (int i = 0; i < this.Profiles.Count; i++)
            {
                // The comparison uses the argument's runtime type, not the declared type of the
                // property that called in, so a subclass instance gets its own slot.
                if (this.Profiles[i].GetType().Equals(profile.GetType()))
                {
                    this.Profiles[i] = profile;
                    // Stopping at the first match leaves any later profiles of the same type
                    // untouched.
                    return;
                }
            }
            this.Profiles.Add(profile);
        }


        /// <summary>
        /// Scans in list order and returns the first exact-type match, or null when there is none.
        /// Unlike the typed getters, it never adds to the list.
        /// </summary>
        public Profile GetProfile(Type profileType)
        {
            foreach (Profile profile in this.Profiles)
            {
                // Type equality rather than an is-check means a profile derived from profileType
                // does not match.
                if (profile.GetType().Equals(profileType))
                {
                    return profile;
                }
            }
            // The typed getters cast this result, and casting null to a reference type succeeds,
            // so they get null back and go on to create the profile.
            return null;
        }
        #endregion
    }
}
