using System;
using System.IO;
using System.Xml.Serialization;
using Renrilio.Garredex.FS.DataModel.Core.Properties;
using Renrilio.Garredex.FS.DataModel.Core.Utils;

namespace Renrilio.Garredex.FS.DataModel.Core.Content
{
    [Serializable]
    [XmlInclude(typeof(BinaryContent))]
    [XmlInclude(typeof(UrlContent))]
    [XmlInclude(typeof(UcfContent))]
    [XmlInclude(typeof(DataHandlerContent))]
    [XmlTypeAttribute(Namespace = "http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public abstract class Content
    {
        private static readonly string NULL_STRING = null;
        private static readonly int DEFAULT_PAGE_NUMBER = 0;

        private RenditionType? renditionTypeField;

        private bool renditionTypeFieldSpecified;

        private Nullable<ContentIntentModifier> intentModifierField;

        private bool intentModifierFieldSpecified;

        private string formatField;

        private int pageNumberField;

        private string pageModifierField;

        private ContentTransferMode contentTransferModeField;

        private bool contentTransferModeFieldSpecified;

        protected FileInfo m_filepath;

        protected byte[] m_bytedata;

        public Content()
            : this(NULL_STRING, DEFAULT_PAGE_NUMBER, null, null)
        {
        }

        public Content(String format)
            : this(format, DEFAULT_PAGE_NUMBER, null, null)
        {
        }

        public Content(String format, int pageNumber, string pageModifier, RenditionType? renditionType)
            : this(format, pageNumber, pageModifier, renditionType, new Nullable<ContentIntentModifier>(ContentIntentModifier.SET))
        {
        }

        public Content(String format, int pageNumber, string pageModifier, RenditionType? renditionType,
            Nullable<ContentIntentModifier> intentModifier)
        {
            Format = format;
            this.RenditionType = renditionType; 
            PageNumber = pageNumber;
            PageModifier = pageModifier;
            IntentModifier = intentModifier;
        }

        [XmlElement("renditionType", IsNullable = true)]
        public RenditionType? RenditionType
        {
            get
            {
                return this.renditionTypeField;
            }
            set
            {
                this.renditionTypeSpecified = true;
                this.renditionTypeField = value;
            }
        }

        [XmlIgnore]
        public bool renditionTypeSpecified
        {
            get
            {
                return this.renditionTypeFieldSpecified;
            }
            set
            {
                this.renditionTypeFieldSpecified = value;
            }
        }

        [XmlElement("intentModifier", IsNullable = true)]
        public Nullable<ContentIntentModifier> IntentModifier
        {
            get
            {
                return this.intentModifierField;
            }
            set
            {
                this.intentModifierField = value;
                this.intentModifierFieldSpecified = true;
            }
        }

        [XmlIgnore]
        public bool intentModifierSpecified
        {
            get
            {
                return this.intentModifierFieldSpecified;
            }
            set
            {
                this.intentModifierFieldSpecified = value;
            }
        }

        [XmlAttribute("format")]
        public string Format
        {
            get
            {
                return this.formatField;
            }
            set
            {
                this.formatField = value;
            }
        }

        [XmlAttribute("pageNumber")]
        public int PageNumber
        {
            get
            {
                return this.pageNumberField;
            }
            set
            {
                this.pageNumberField = value;
            }
        }

        [XmlAttribute("pageModifier")]
        public string PageModifier
        {
            get
            {
                return this.pageModifierField;
            }
            set
            {
                this.pageModifierField = value;
            }
        }

        [XmlAttribute("contentTransferMode")]
        public ContentTransferMode ContentTransferMode
        {
            get
            {
                return this.contentTransferModeField;
            }
            set
            {
                this.contentTransferModeSpecified = true;
                this.contentTransferModeField = value;
            }
        }

        [XmlIgnore]
        public bool contentTransferModeSpecified
        {
            get
            {
                return this.contentTransferModeFieldSpecified;
            }
            set
            {
                this.contentTransferModeFieldSpecified = value;
            }
        }

        protected virtual string GetName()
        {
            return this.GetType().FullName;
        }

        public virtual bool CanGetAsFile()
        {
            throwOverrideException();
            return false;
        }

        public virtual bool CanGetAsByteArray()
        {
            throwOverrideException();
            return false;
        }

        public virtual bool CanGetAsUcfPackageInfo()
        {
            throwOverrideException();
            return false;
        }

        public virtual UcfPackageInfo GetAsUcfPackageInfo()
        {
            throwOverrideException();
            return null;
        }

        private void throwOverrideException()
        {
            throw new System.Exception("E_METHOD_SHOULD_BE_OVERRIDDEN_IN" + this.GetType().Name);
        }

        public virtual FileInfo GetAsFile()
        {
            if (m_filepath != null)
                return m_filepath;
            else
            {
                m_filepath = new FileInfo(
                    ContentFactory.Instance.ToFileContent(this).LocalPath);
                return m_filepath;
            }
        }

        public virtual FileInfo GetAsFile(string destDir, String filename, bool deleteLocalHint)
        {
            return ContentFactory.Instance.ToContentFile(this, destDir, filename, deleteLocalHint);
        }

        /// <summary>
        /// Return the content as FileStream.For RO content,it should return FileStream with 
        /// FileMode.Open,FileAccess.Read and FileShare.Read.
        /// </summary>
        public virtual FileStream GetAsFileStream()
        {
            FileStream stream = null;
            if (m_filepath != null)
            {
                stream = m_filepath.IsReadOnly ?
                    File.OpenRead(m_filepath.FullName) : File.Open(m_filepath.FullName, FileMode.Open);
            }
            else
            {
                FileContent fileContent = ContentFactory.Instance.ToFileContent(this);
                stream = fileContent.GetAsFileStream();
            }
            return stream;
        }

        public virtual byte[] GetAsByteArray()
        {
            if (m_bytedata != null)
                return m_bytedata;
            else
            {
                m_bytedata = ContentFactory.Instance.ToBinaryContent(this).Value;
                return m_bytedata;
            }
        }

        public override string ToString()
        {
            return "Content{" +
                    "format='" + Format + '\'' +
                    ", pageNumber=" + PageNumber +
                    ", renditionType=" + RenditionType +
                    '}';
        }

    }

    [XmlTypeAttribute(Namespace = "http://content.core.datamodel.fs.garredex.renrilio.com/")]
    [Serializable]
    public class BinaryContent : Content
    {
        public BinaryContent()
            : base()
        {

        }

        public BinaryContent(byte[] bytes, string format)
            : base(format)
        {
            this.Value = bytes;
        }

        public BinaryContent(byte[] bytes, string format, int pageNumber, string pageModifier, RenditionType? renditionType)
            : base(format, pageNumber, pageModifier, renditionType)
        {
            this.Value = bytes;
        }

        public BinaryContent(byte[] bytes, string format, int pageNumber, string pageModifier, RenditionType? renditionType,
            ContentIntentModifier? intentModifier)
            : base(format, pageNumber, pageModifier, renditionType, intentModifier)
        {
            this.Value = bytes;
        }

        [XmlElementAttribute(DataType = "base64Binary")]
        public byte[] Value
        {
            get
            {
                return m_bytedata;
            }
            set
            {
                m_bytedata = value;
            }
        }

        protected override string GetName()
        {
            return "BinaryContent";
        }

        public override bool CanGetAsByteArray()
        {
            return true;
        }

        public override bool CanGetAsFile()
        {
            return true;
        }

        public override bool CanGetAsUcfPackageInfo()
        {
            return false;
        }

    }

    [XmlTypeAttribute(Namespace = "http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public class DataHandlerContent : Content
    {
        public DataHandlerContent() : base() { }

        public DataHandlerContent(byte[] bytes, string format)
            : base(format)
        {
            this.Value = bytes;
        }

        public DataHandlerContent(byte[] bytes, string format, int pageNumber,
            string pageModifier, RenditionType? renditionType)
            : base(format, pageNumber, pageModifier, renditionType)
        {
            this.Value = bytes;
        }

        public DataHandlerContent(byte[] bytes, string format, int pageNumber,
            string pageModifier, RenditionType? renditionType,
            ContentIntentModifier? intentModifier)
            : base(format, pageNumber, pageModifier, renditionType, intentModifier)
        {
            this.Value = bytes;
        }

        [XmlElementAttribute(DataType = "base64Binary")]
        public byte[] Value
        {
            get
            {
                return m_bytedata;
            }
            set
            {
                m_bytedata = value;
            }
        }

        protected override string GetName()
        {
            return "DataHandlerContent";
        }


        public override bool CanGetAsByteArray()
        {
            return true;
        }

        public override bool CanGetAsFile()
        {
            return true;
        }

        public override bool CanGetAsUcfPackageInfo()
        {
            return false;
        }

    }


    public class FileContent : Content
    {
        private String m_localPath;

        private bool m_isInternalTempFile;

        public FileContent() : base() { }

        public FileContent(string localPath, String format)
            : base(format)
        {
            this.m_localPath = localPath;
        }

        public FileContent(string localPath, String format, int pageNumber, String pageModifier, RenditionType? renditionType)
            : base(format, pageNumber, pageModifier, renditionType)
        {
            this.m_localPath = localPath;
        }

        public FileContent(string localPath, String format, int pageNumber, String pageModifier, RenditionType? renditionType,
            ContentIntentModifier? intentModifier)
            : base(format, pageNumber, pageModifier, renditionType, intentModifier)
        {
            this.m_localPath = localPath;
        }

        public FileContent(string localPath, String format, int pageNumber, String pageModifier, RenditionType? renditionType,
            ContentIntentModifier? intentModifier, bool isInternalTempFile)
            : base(format, pageNumber, pageModifier, renditionType, intentModifier)
        {
            this.m_localPath = localPath;
            this.m_isInternalTempFile = isInternalTempFile;
        }

        protected override string GetName()
        {
            return "FileContent";
        }

        public override FileInfo GetAsFile()
        {
            return new FileInfo(m_localPath);
        }

        public override FileStream GetAsFileStream()
        {
            FileOptions options = m_isInternalTempFile ? FileOptions.DeleteOnClose : 0;
            if (m_isInternalTempFile)
            {
                GetAsFile().IsReadOnly = false;
            }
            FileAccess accType = new FileInfo(m_localPath).IsReadOnly
            ? FileAccess.Read : FileAccess.ReadWrite;
            FileShare shareType = new FileInfo(m_localPath).IsReadOnly
                                      ? FileShare.Read : FileShare.ReadWrite | FileShare.Delete;
            return new FileStream(m_localPath, FileMode.Open, accType, shareType, 4096, options);
        }

        public override bool CanGetAsFile()
        {
            return true;
        }

        public override bool CanGetAsByteArray()
        {
            return true;
        }

        public override bool CanGetAsUcfPackageInfo()
        {
            return false;
        }

        public String LocalPath
        {
            get
            {
                return this.m_localPath;
            }
            set
            {
                this.m_localPath = value;
            }
        }


    }

    [XmlTypeAttribute(Namespace = "http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public class ProgressInfo
    {

        private string providerNameField;

        private int maximumField;

        private int minimumField;

        private int progressField;

        private string stepNameField;

        private int stepNumberField;

        private bool indeterminateField;
       
       [XmlAttributeAttribute("providerName")]
        public string ProviderName
        {
            get
            {
                return this.providerNameField;
            }
            set
            {
                this.providerNameField = value;
            }
        }

        [XmlAttributeAttribute("maximum")]
        public int Maximum
        {
            get
            {
                return this.maximumField;
            }
            set
            {
                this.maximumField = value;
            }
        }

        [XmlAttributeAttribute("minimum")]
        public int Minimum
        {
            get
            {
                return this.minimumField;
            }
            set
            {
                this.minimumField = value;
            }
        }

        [XmlAttributeAttribute("progress")]
        public int Progress
        {
            get
            {
                return this.progressField;
            }
            set
            {
                this.progressField = value;
            }
        }

        [XmlAttributeAttribute("stepName")]
        public string StepName
        {
            get
            {
                return this.stepNameField;
            }
            set
            {
                this.stepNameField = value;
            }
        }

        [XmlAttributeAttribute("stepNumber")]
        public int StepNumber
        {
            get
            {
                return this.stepNumberField;
            }
            set
            {
                this.stepNumberField = value;
            }
        }

        [XmlAttributeAttribute("indeterminate")]
        public bool Indeterminate
        {
            get
            {
                return this.indeterminateField;
            }
            set
            {
                this.indeterminateField = value;
            }
        }

    
        public ProgressInfo()
        {
        }

        public ProgressInfo(String providerName, int maximum, int minimum, int progress, String stepName, int stepNumber, bool indeterminate)
        {
            this.ProviderName = providerName;
            this.Maximum = maximum;
            this.Minimum = minimum;
            this.Progress = progress;
            this.StepName = stepName;
            this.StepNumber = stepNumber;
            this.Indeterminate = indeterminate;
        }

        public override String ToString()
        {
            return "ProgressInfo{" +
                    "progress=" + Progress +
                    ", stepName='" + StepName + '\'' +
                    ", stepNumber=" + StepNumber +
                    ", maximum=" + Maximum +
                    ", minimum=" + Minimum +
                    ", indeterminate=" + Indeterminate +
                    ", providerName='" + ProviderName + '\'' +
                    '}';
        }
    }

    [XmlTypeAttribute(Namespace = "http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public class UcfContent : Content
    {
        private ActivityInfo activityInfoField;

        public UcfContent() : base()
        {
        }

        public UcfContent(string localFilePath, string format) :
            base(format)
        {
            LocalFilePath = localFilePath;
        }

        public UcfContent(string localFilePath, String format, int pageNumber, string pageModifier, RenditionType? renditionType)
            : base(format, pageNumber, pageModifier, renditionType)
        {
            LocalFilePath = localFilePath;
        }

        public UcfContent(string localFilePath, ActivityInfo activityInfo, String format, int pageNumber,
            string pageModifier, RenditionType? renditionType)
            : base(format, pageNumber, pageModifier, renditionType)
        {
            LocalFilePath = localFilePath;
            this.ActivityInfo = activityInfo;
        }

        public UcfContent(string localFilePath, ActivityInfo activityInfo, String format, int pageNumber,
            string pageModifier, RenditionType? renditionType, Nullable<ContentIntentModifier> intentModifier)
            : base(format, pageNumber, pageModifier, renditionType, intentModifier)
        {
            LocalFilePath = localFilePath;
            this.ActivityInfo = activityInfo;
        }

        [XmlElement("LocalFilePath")]
        public string LocalFilePath
        {
            get
            {
                return this.m_filepath == null ? null : this.m_filepath.FullName;
            }
            set 
            {
                this.m_filepath = value == null ? null : new System.IO.FileInfo(value);
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("ActivityInfo")]
        public ActivityInfo ActivityInfo
        {
            get
            {
                return this.activityInfoField;
            }
            set
            {
                this.activityInfoField = value;
            }
        }

        protected override string GetName()
        {
            return "UcfContent";
        }

        public override bool CanGetAsFile()
        {
            return this.m_filepath != null && this.m_filepath.Exists;
        }

        public override bool CanGetAsByteArray()
        {
            return CanGetAsFile();
        }

        public override bool CanGetAsUcfPackageInfo()
        {
            return false;
        }

        public override UcfPackageInfo GetAsUcfPackageInfo()
        {
            return null;
        }
    }

    public class UcfPackageInfo
    {
        private String filePath;

        private ActivityInfo activityInfo;

        public UcfPackageInfo() { }

        public UcfPackageInfo(String filePath, ActivityInfo activityInfo)
        {
            this.filePath = filePath;
            this.activityInfo = activityInfo;
        }

        public bool CanUseTheUcfSessionInThisChain()
        {
            return false;
        }

        public bool IsThisChainTheSessionInitiator()
        {
            return true;
        }

        public string FilePath
        {
            get
            {
                return this.filePath;
            }
            set
            {
                this.filePath = value;
            }
        }

        public ActivityInfo ActivityInfo
        {
            get
            {
                return this.activityInfo;
            }
            set
            {
                this.activityInfo = value;
            }
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "3.0.4506.30")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://content.core.datamodel.fs.garredex.renrilio.com/")]
    public class UrlContent : Content
    {

        private string urlField;

        public UrlContent() : base() { }

        public UrlContent(String url, String format)
            : base(format)
        {
            this.Url = url;
        }

        public UrlContent(String url, String format, int pageNumber,
            string pageModifier, RenditionType? renditionType)
            : base(format, pageNumber, pageModifier, renditionType)
        {
            this.Url = url;
        }

        public UrlContent(String url, String format, int pageNumber,
            string pageModifier, RenditionType? renditionType,
            ContentIntentModifier? intentModifier)
            : base(format, pageNumber, pageModifier, renditionType, intentModifier)
        {
            this.Url = url;
        }

        [System.Xml.Serialization.XmlAttributeAttribute("url")]
        public string Url
        {
            get
            {
                return this.urlField;
            }
            set
            {
                this.urlField = value;
            }
        }

        protected override string GetName()
        {
            return "UrlContent";
        }

        public override bool CanGetAsByteArray()
        {
            return CanGetAsFile();
        }

        public override bool CanGetAsFile()
        {
            return this.Url != null;
        }

        public override bool CanGetAsUcfPackageInfo()
        {
            return false;
        }

    }
}
