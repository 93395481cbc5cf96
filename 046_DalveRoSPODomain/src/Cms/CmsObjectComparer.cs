namespace DalveRo.SPO.Domain.Cms
{
    using System.Collections.Generic;
    using DalveRo.Kit;

    /// <summary>
    /// CmsObject Comparer, used for sorting objects for display in DalveRo
    /// </summary>
    public sealed class CmsObjectComparer : IComparer<ICmsObject>
    {
        private CmsObjectComparer()
        {
        }
        /// <summary>
        /// Compare two instances of ICmsObject, it gives a preference for BaseType
        /// and then sub-orders by Name.
        /// </summary>
        public int Compare(ICmsObject x, ICmsObject y)
        {
            // Lower weight sorts first, so containers come before documents.
            var xw = _Weight(x);
            var yw = _Weight(y);

            // Names are compared as Windows Explorer does, with digits read as numbers, so "Doc2"
            // sorts before "Doc10".
            if (xw == yw)
                return NativeMethods.StrCmpLogical(x.Name, y.Name);

            // Weights lie between 0 and 50, so the subtraction cannot overflow. A Folder against a
            // document gives 30 - 50 = -20, and the folder sorts first.
            return xw - yw;
        }

        private int _Weight(ICmsObject o)
        {
            switch (o.BaseType)
            {
                case CmsType.Web:
                    return 0;
                case CmsType.DocumentLibrary:
                    return 10;
                case CmsType.List:
                    return 20;
                case CmsType.Folder:
                    return 30;
                case CmsType.DocumentSet:
                    return 40;
                // Documents and any other types share the last weight and are ordered only by
                // name.
                default:
                    return 50;
            }
        }

        /// <summary>
        /// Singleton
        /// </summary>
        public static CmsObjectComparer Instance = new CmsObjectComparer();
    }
}
