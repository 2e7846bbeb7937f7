/*
 * Defines an exception type with no members of its own; each constructor passes its arguments
 * straight to Exception.
 */
using System;
using System.Runtime.Serialization;

namespace MimeTec.Applications.CEX
{
    [Serializable]
    public class ProfilesCorruptedException : Exception, ISerializable
    {
        public ProfilesCorruptedException()
            : base()
        {
        }
        public ProfilesCorruptedException(string message)
            : base(message)
        {
        }
        public ProfilesCorruptedException(string message, Exception exception)
            : base(message, exception)
        {
        }
        /// <summary>
        /// Binary serialization looks for this constructor when rebuilding the exception, so
        /// removing it makes deserializing an instance fail.
        /// </summary>
        protected ProfilesCorruptedException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
