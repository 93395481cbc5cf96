/*
 * Defines node kind codes, two batch helpers and the VersionInfo value type. VersionCollection and
 * XLockStatusCollection each take a set of node view models once, convert them through the
 * XNodeViewModelExtension helpers into an array, and answer all-of questions over that array.
 * VersionInfo holds a major and a minor number, parses them from text such as "3.2", compares and
 * hashes by both, and is written to JSON as its string form through VersionInfoSerializer.
 */
namespace DalveRo.SP.Common.Model
{
    using System;
    using Newtonsoft.Json;
    using Library;
    using Library.Extension;
    using Library.X;
    using Wpf.Library.ViewModel;
    using Extension;
    using Json;
    using System.Collections.Generic;
    using System.Linq;


    // SpNodeType
    // - contains SharePoint node kind information
    //
    public class SpNodeType
    {
        /// <summary>
        /// These are plain int codes from 0 to 5 rather than an enum, so any int is accepted where
        /// they are expected.
        /// </summary>
        public const int Site        = 0;
        public const int Web         = 1;
        public const int List        = 2;
        public const int Folder      = 3;
        public const int Document    = 4;
        public const int ListItem    = 5;
    }


    // VersionCollection
    // - multiple versions help for batch process
    //
    public sealed class VersionCollection
    {
        private readonly VersionInfo[] fVersions;

        public VersionCollection(IEnumerable<IXNodeViewModel> nodes)
        {
            // Evaluated once here; later changes to the nodes do not affect the answers.
            fVersions = nodes.Select(n => n.VersionInfo()).ToArray();
        }

        public bool AllMajorVersions
        {
            // All returns true for an empty array, so with no nodes both AllMajorVersions and
            // AllMinorVersions are true.
            get { return fVersions.All(v => v.IsMajorVersion); }
        }

        public bool AllMinorVersions
        {
            get { return fVersions.All(v => !v.IsMajorVersion); }
        }
    }


    // XLockStatusCollection
    // - multiple statuses help for batch process
    //
    public sealed class XLockStatusCollection
    {
        private readonly XLockStatus[] fLocks;

        public XLockStatusCollection(IEnumerable<IXNodeViewModel> nodes)
        {
            // The lock statuses are read once at construction, like the versions above.
            fLocks = nodes.Select(n => n.LockStatus()).ToArray();
        }
        
        public bool AllMetaLock
        {
            get { return fLocks.StrictAll(k => k == XLockStatus.MetaLock); }
        }

        public bool AllMyLock
        {
            get { return fLocks.StrictAll(k => k == XLockStatus.MyLock); }
        }

        public bool AllMetaAndMyLock
        {
            get { return fLocks.StrictAll(k => k == XLockStatus.MetaLock || k == XLockStatus.MyLock); }
        }

        public bool AllOtherLock
        {
            get { return fLocks.StrictAll(k => k == XLockStatus.OtherLock); }
        }

        public bool AllNoLock
        {
            get { return fLocks.StrictAll(k => k == XLockStatus.NoLock); }
        }

        public bool AllNoLockAndMetaLock
        {
            get { return fLocks.StrictAll(k => k == XLockStatus.NoLock || k == XLockStatus.MetaLock); }
        }

        /// <summary>
        /// Editable statuses are NoLock, MyLock and MetaLock; any other status, such as OtherLock
        /// or Invalid, is not.
        /// </summary>
        public bool CanEdit
        {
            get { return fLocks.StrictAll(k => _CanEdit(k)); }
        }

        /// <summary>
        /// Only NoLock and OtherLock pass, so MyLock and MetaLock count as not viewable here.
        /// </summary>
        public bool CanView
        {
            get { return fLocks.StrictAll(k => _CanView(k)); }
        }


        private static bool _CanEdit(XLockStatus k)
        {
            switch (k)
            {
                case XLockStatus.MyLock:
                case XLockStatus.MetaLock:
                    return true;
            }
            return (k == XLockStatus.NoLock);
        }

        private static bool _CanView(XLockStatus k)
        {
            return (k == XLockStatus.NoLock || k == XLockStatus.OtherLock);
        }
    }



    // VersionInfo
    // - Major and Minor version pair information
    //
    [JsonConverter(typeof(VersionInfoSerializer))]
    public sealed class VersionInfo : IEquatable<VersionInfo>, IComparable<VersionInfo>, IComparable
    {
        // VersionInfo
        //
        public VersionInfo(int major = 0, int minor = 0)
        {
            fMajor = major;
            fMinor = minor;
        }

        /// <summary>
        /// A null or empty string leaves 0.0; any other string goes through _Parse.
        /// </summary>
        public VersionInfo(string version)
        {
            // NOTE. If you create new document, version string is empty.
            if (!string.IsNullOrEmpty(version))
            {
                _Parse(version);
            }
        }

        /// <summary>
        /// Built from an empty string, so both numbers stay 0 and it prints as "0.0"; no public
        /// member changes an instance after construction.
        /// </summary>
        public static readonly VersionInfo Default = new VersionInfo(string.Empty);


        // VersionInfo
        // - helpers to increase and decrease versions
        //
        public bool IsMajorVersion
        {
            // A minor of 0 marks a major version: "3.0" is major and "3.1" is not; 0.0 also counts
            // as major.
            get { return fMinor == 0; }
        }

        public VersionInfo NextMajorVersion
        {
            // The minor resets to 0: 2.5 gives 3.0.
            get { return new VersionInfo(fMajor + 1); }
        }

        public VersionInfo NextMinorVersion
        {
            // The major is unchanged: 2.5 gives 2.6.
            get { return new VersionInfo(fMajor, fMinor + 1); }
        }

        public VersionInfo PrevMajorVersion
        {
            // Drops the minor and keeps the major at no less than 1: 3.4 gives 2.0, and 1.7 gives
            // 1.0.
            get { return new VersionInfo(Math.Max(fMajor - 1, 1)); }
        }

        public VersionInfo PrevMinorVersion
        {
            get
            {
                // The minor is kept at no less than 1: 2.5 gives 2.4, and 2.1 stays 2.1.
                var newMinor = Math.Max(fMinor - 1, 1);
                return new VersionInfo(fMajor, newMinor);
            }
        }


        // VersionInfo
        // - comparison support
        //

        // - VersionInfo.Match
        //
        public bool Match(VersionInfo other)
        {
            // Compares both numbers, and null never matches; both Equals overloads route here, so
            // an object that is not a VersionInfo compares unequal.
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return (fMajor == other.fMajor) && (fMinor == other.fMinor);
        }


        // VersionInfo:IEquatable
        // IEquatable<VersionInfo>.Equals
        public bool Equals(VersionInfo other)
        {
            return Match(other);
        }

        // override object.Equals
        public override bool Equals(object obj)
        {
            return Equals(obj as VersionInfo);
        }

        // override object.GetHashCode
        public override int GetHashCode()
        {
            unchecked
            {
                // For example, 2.5 hashes to (2*397)^5 = 794^5 = 799; unchecked lets large majors
                // wrap instead of throwing.
                int hashCode = fMajor;
                hashCode = (hashCode*397) ^ fMinor;
                return hashCode;
            }
        }


        // VersionInfo:IComparable
        // - IComparable<VersionInfo>.CompareTo
        public int CompareTo(VersionInfo other)
        {
            if (other == null)
            {
                // Any instance sorts after null; the major decides first and the minor only breaks
                // ties, so 2.9 sorts before 3.0.
                return 1;
            }

            if (fMajor > other.fMajor) return 1;
            if (fMajor < other.fMajor) return -1;

            if (fMinor > other.fMinor) return 1;
            if (fMinor < other.fMinor) return -1;

            return 0;
        }

        // - IComparable.CompareTo
        int IComparable.CompareTo(object obj)
        {
            // An argument that is not a VersionInfo becomes null and so compares as greater (1).
            return CompareTo(obj as VersionInfo);
        }


        // override object.ToString
        public override string ToString()
        {
            // Always prints two parts, so 3.0 prints as "3.0", not "3".
            return string.Join(".", fMajor, fMinor);
        }


        // VersionInfo:(private)
        // - helpers
        //
        private void _Parse(string version)
        {
            // One part sets only the minor ("5" gives 0.5), two parts set both ("3.2" gives 3.2),
            // and three or more parts leave 0.0. TryParse writes 0 for a non-numeric part, so
            // "a.2" gives 0.2.
            var numbers = version.Split('.');
            switch (numbers.Length)
            {
                case 1:
                    int.TryParse(numbers[0], out fMinor);
                    break;

                case 2:
                    int.TryParse(numbers[0], out fMajor);
                    int.TryParse(numbers[1], out fMinor);
                    break;
            }
        }

        /// <summary>
        /// Set only by the constructors and _Parse.
        /// </summary>
        private int fMajor;
        private int fMinor;
    }
}
