/*
 * Base type for a package that wraps one CMS object; Name, ChronicleId and ServerRelativeUrl all
 * read through to that stored object.
 */
using DalveRo.SPO.Domain.Cms;
using DalveRo.SPO.Domain.Connect;

namespace DalveRo.SPO.Domain
{
    public abstract class OperationPackage
    {
        protected OperationPackage(ICmsObject cmsObj) => Object = cmsObj;

        public ICmsObject Object { get; }

        public string Name => Object.Name;

        public string ChronicleId => Object.ChronicleId;

        public string ServerRelativeUrl => Object.ServerRelativeUrl;
    }
}
