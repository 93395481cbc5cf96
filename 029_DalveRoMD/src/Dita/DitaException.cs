/*
 * Exception type for DITA conversion errors, with the usual constructor set including the
 * serialization constructor used with the Serializable attribute.
 */
using System;
using System.Runtime.Serialization;

namespace DalveRo.MD.Dita
{
    [Serializable]
    public sealed class DitaException: Exception
    {
        public DitaException()
        {
        }

        public DitaException(string message): base(message)
        {
        }

        public DitaException(string message, Exception inner): base(message, inner)
        {
        }

        /// <summary>
        /// Private because the class is sealed; deserialization locates it by reflection.
        /// </summary>
        DitaException(SerializationInfo serializationInfo, StreamingContext streamingContext): 
            base(serializationInfo, streamingContext)
        {
        }
    }
}
