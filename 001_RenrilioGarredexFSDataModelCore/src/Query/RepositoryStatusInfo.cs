/*
 * Reports the outcome of a query against one named repository. It carries status values, error
 * text and trace, hit and result counts, facet flags and a list of events, serialized as one XML
 * element with ErrorTrace and the events as child elements. Status and DetailedStatus are enums
 * paired with Specified flags. Each flag is exposed twice, under a lower-case and a capitalised
 * name, and both names read and write the same backing field. Assigning Status also marks it as
 * specified, but assigning DetailedStatus does not. The counts and bool flags are always written.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

using Renrilio.Garredex.FS.DataModel.Core;

namespace Renrilio.Garredex.FS.DataModel.Core.Query
{
    [XmlTypeAttribute(Namespace="http://query.core.datamodel.fs.garredex.renrilio.com/")]
    public class RepositoryStatusInfo
    {
        private string errorTraceField;

        private List<RepositoryEvent> repositoryEventsField;

        private string nameField;

        private Status statusField;

        private bool statusFieldSpecified;

        private RepositoryStatus detailedStatusField;

        private bool detailedStatusFieldSpecified;

        private string errorMessageField;

        private int hitCountField;

        private int resultsCountField;

        private bool hasMoreResultsField;

        private bool isFacetRetrievedField;

        private bool isFacetResultsTruncatedField;

        [XmlElementAttribute("errorTrace")]
        public string ErrorTrace
        {
            get
            {
                return this.errorTraceField;
            }
            set
            {
                this.errorTraceField = value;
            }
        }

        /// <summary>
        /// Each event is written as its own RepositoryEvents element directly under this one, with
        /// no wrapper, because XmlElement is placed on a list.
        /// </summary>
        [XmlElementAttribute("RepositoryEvents")]
        public List<RepositoryEvent> RepositoryEvents
        {
            // The getter never returns null. It creates an empty list on the first read, and again
            // after null has been assigned, so callers can Add without checking.
            get
            {
                if (this.repositoryEventsField == null)
                {
                    this.repositoryEventsField = new List<RepositoryEvent>();
                }

                return this.repositoryEventsField;
            }
            set
            {
                this.repositoryEventsField = value;
            }
        }

        [XmlAttributeAttribute("name")]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttributeAttribute("status")]
        public Status Status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                // The setter raises the shared flag before storing the value, so any assigned
                // status, even the enum's default, is kept when serialized.
                this.statusSpecified = true;
                this.statusField = value;
            }
        }

        /// <summary>
        /// This property and StatusSpecified are two names for statusFieldSpecified. Setting either
        /// one changes what the other reports.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool statusSpecified
        {
            get
            {
                return this.statusFieldSpecified;
            }
            set
            {
                this.statusFieldSpecified = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool StatusSpecified
        {
            get
            {
                return this.statusFieldSpecified;
            }
            set
            {
                this.statusFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute("detailedStatus")]
        public RepositoryStatus DetailedStatus
        {
            get
            {
                return this.detailedStatusField;
            }
            // Unlike Status, this setter leaves detailedStatusFieldSpecified unchanged. After
            // assigning, set DetailedStatusSpecified or detailedStatusSpecified to true to have
            // the attribute written.
            set
            {
                this.detailedStatusField = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool detailedStatusSpecified
        {
            get
            {
                return this.detailedStatusFieldSpecified;
            }
            set
            {
                this.detailedStatusFieldSpecified = value;
            }
        }

        [XmlIgnoreAttribute()]
        public bool DetailedStatusSpecified
        {
            get
            {
                return this.detailedStatusFieldSpecified;
            }
            set
            {
                this.detailedStatusFieldSpecified = value;
            }
        }

        [XmlAttributeAttribute("errorMessage")]
        public string ErrorMessage
        {
            get
            {
                return this.errorMessageField;
            }
            set
            {
                this.errorMessageField = value;
            }
        }

        /// <summary>
        /// Both counts are plain ints with no Specified flag, so they are written even at 0 and
        /// read back as 0 when absent.
        /// </summary>
        [XmlAttributeAttribute("hitCount")]
        public int HitCount
        {
            get
            {
                return this.hitCountField;
            }
            set
            {
                this.hitCountField = value;
            }
        }

        [XmlAttributeAttribute("resultsCount")]
        public int ResultsCount
        {
            get
            {
                return this.resultsCountField;
            }
            set
            {
                this.resultsCountField = value;
            }
        }

        [XmlAttributeAttribute("hasMoreResults")]
        public bool HasMoreResults
        {
            get
            {
                return this.hasMoreResultsField;
            }
            set
            {
                this.hasMoreResultsField = value;
            }
        }

        [XmlAttributeAttribute("isFacetRetrieved")]
        public bool IsFacetRetrieved
        {
            get
            {
                return this.isFacetRetrievedField;
            }
            set
            {
                this.isFacetRetrievedField = value;
            }
        }

        [XmlAttributeAttribute("isFacetResultsTruncated")]
        public bool IsFacetResultsTruncated
        {
            get
            {
                return this.isFacetResultsTruncatedField;
            }
            set
            {
                this.isFacetResultsTruncatedField = value;
            }
        }
    }
}
