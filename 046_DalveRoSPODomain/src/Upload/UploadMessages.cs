/*
 * Messages for uploading a package. RequestUpload starts from a plain string source, with its
 * package and chronicle id set afterwards; Upload and UploadCompleted are built from an earlier
 * message, so their Source is that message's Id while the first string source carries over.
 */
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain.Upload
{
    public sealed class RequestUpload : Message
    {
        public RequestUpload(string src) : base(src) {}


        public UploadPackage Package { get; set; }
        public string DocChronicleId { get; set; }
    }



    public sealed class Upload : Message
    {
        public Upload(Message src, 
                      UploadPackage pkg, 
                      ISession session, 
                      string entryId) : base(src) {
            Package = pkg;
            Session = session;
            EntryIdHint = entryId;
        }


        public UploadPackage Package { get; }
        public ISession Session { get; }
        public string EntryIdHint { get; }
    }


    public sealed class UploadCompleted : Message
    {
        public UploadCompleted(Message src, string chronicleId) : base(src) {
            ChronicleId = chronicleId;
        }


        public string ChronicleId { get; }
    }
}
