/*
 * Wraps the outcome of an operation on one node together with any Exception, and HasError is true
 * whenever Exception is set. Each constructor fills one way of identifying the node: Node, Id or
 * Locator. Both Name and the private _TargetPath prefer Node, then Id, then Locator, and give an
 * empty string when none is set. MarkRemoved flags the result and runs _CollectErrorData through
 * Language.NoThrow; _CollectErrorData records that target path in the exception's Data under
 * ErrorDataKey.Target.
 */
namespace DalveRo.SP.Common.Model
{
    using System;
    using Library;
    using Library.Extension;
    using Library.Feature;
    using Library.Model;
    using Library.X;


    // SpNodeResult
    // - contains XNode creation information
    //
    public sealed class SpNodeResult : IErrorAware
    {
        public SpNodeResult(IXNode node, Exception ex = null)
        {
            Node = node;
            //
            Exception = ex;
        }

        public SpNodeResult(IXId xid, Exception ex = null)
        {
            Id = xid;
            //
            Exception = ex;
        }

        public SpNodeResult(ISpLocator locator, Exception ex = null)
        {
            Locator = locator;
            //
            Exception = ex;
        }


        /// <summary>
        /// Only Node has a public setter, so a result created from an Id or a Locator can receive a
        /// node later, and that node then takes precedence in Name.
        /// </summary>
        public IXNode Node          { get; set; }
        public IXId   Id            { get; private set; }
        public ISpLocator Locator   { get; private set; }

        public string Name
        {
            get
            {
                if (Node != null)
                {
                    return Node.Name;
                }
                if (Id != null)
                {
                    return Id.Name;
                }
                if (Locator != null)
                {
                    return Locator.Name;
                }
                return string.Empty;
            }
        }

        public bool Removed         { get; private set; }

        public SpContent Content    { get; set; }

        public string RelativeWebUrl    { get; set; }
        public IXData FieldValues        { get; set; }

        public IXId ListId      { get; set; }

        // - related child SpNodeResult
        //
        public SpNodeResult RelatedResult { get; set; }

        /// <summary>
        /// Returns this so a caller can mark and return the result in one expression; nothing
        /// clears Removed.
        /// </summary>
        public SpNodeResult MarkRemoved()
        {
            Removed = true;
            //
            Language.NoThrow(_CollectErrorData);

            return this;
        }

        public bool MatchByHeadId(IXId xid)
        {
            // False whenever Node is null, even if Id is set.
            return (Node != null && Node.MatchByHeadId(xid));
        }


        // IErrorAware
        // - IErrorAware.Exception
        //
        public Exception Exception { get; set; }

        // - IErrorAware.HasError
        //
        public bool HasError { get { return (Exception != null); } }


        // SpNodeResult
        // - implementation helpers
        //
        private string _TargetPath
        {
            get
            {
                var path = string.Empty;
                if (Node != null)
                {
                    // For a node, the path comes from the anchor id of its id path, not from the
                    // node's own id.
                    path = Node.CreateIdPath().AnchorId.Path;
                }
                else if (Id != null)
                {
                    path = Id.Path;
                }
                else if (Locator != null)
                {
                    path = Locator.AbsolutePath;
                }
                //
                return path;
            }
        }

        private void _CollectErrorData()
        {
            var targetPath = _TargetPath;
            if (targetPath.HasContent())
            {
                (Exception ?? new Exception()).Data[ErrorDataKey.Target] = targetPath;
            }
        }
    }
}
