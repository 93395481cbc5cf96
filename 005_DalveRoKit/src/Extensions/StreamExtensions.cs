using System.IO;

namespace DalveRo.Kit.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Convert a stream to a MemoryStream to fit deferred XML parsing own needs.
        /// Returns given Stream if it already is a MemoryStream.
        /// </summary>
        public static MemoryStream ToMemoryStream(this Stream source)
        {
            // Returned as is, not copied, and its position is left where the caller put it.
            if (source is MemoryStream mstream)
                return mstream;
            var bufSize = 65535;
            var data    = new byte[bufSize];
            var target  = new MemoryStream();
            int n;
            // Copies from the source's current position to its end; the source is not rewound or
            // disposed.
            while ((n = source.Read(data, 0, bufSize)) > 0)
                target.Write(data, 0, n);
            // Rewound so consumers read the copy from its start.
            target.Position = 0L;
            return target;
        }
    }
}
