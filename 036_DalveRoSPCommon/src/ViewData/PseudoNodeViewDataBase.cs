/*
 * Base view data for nodes built only from an id. Name, description and visitor handling go
 * through protected virtual hooks. By default the name is the id's name, the description repeats
 * the name, and a visit does nothing. Accept passes on only visitors that implement the
 * pseudo-node visitor interface and silently ignores all others.
 */
using DalveRo.SP.Common.Service;
using DalveRo.Library.X;
using DalveRo.Library.Model;

namespace DalveRo.SP.Common.ViewData
{
    public class PseudoNodeViewDataBase
    {
        #region Protected.Constructors

        protected PseudoNodeViewDataBase(IXId xid)
        {
            fId = xid;
        }

        #endregion Protected.Constructors

        #region Public.Methods

        public void Accept(IXViewDataVisitor visitor)
        {
            var v = visitor as IPseudoNodeViewDataVisitor;
            if (v != null)
                _AcceptCore(v);
        }

        public IXId Id { get { return fId; } }

        public string Name { get { return _NameCore(); } }

        public string Description { get { return _DescriptionCore(); } }

        public bool HasValue(string value, IStringMatcher matcher)
        {
            // These nodes never match a search value, whatever the matcher.
            return false;
        }

        /// <summary>
        /// Derived classes set the icon; until they do, it holds the enum's zero value.
        /// </summary>
        public ImageKey PrimaryIconKey { get; protected set; }

        #endregion Public.Methods

        #region Protected.Methods

        protected virtual string _NameCore()
        {
            return fId.Name;
        }

        protected virtual string _DescriptionCore()
        {
            return Name;
        }

        protected virtual void _AcceptCore(IPseudoNodeViewDataVisitor visitor)
        {

        }

        #endregion Protected.Methods

        #region Private.Variables

        private readonly IXId fId;

        #endregion Private.Variables
    }
}
