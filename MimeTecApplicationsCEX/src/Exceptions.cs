/*
 * Declares two serializable exception types with the usual constructor set: empty, message,
 * message plus an inner cause, and the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace MimeTec.Applications.CEX
{
    [Serializable]
    public class InSufficientPermissionsException : Exception, ISerializable
    {
        public InSufficientPermissionsException() { }
        public InSufficientPermissionsException(string message) : base(message) { }
        public InSufficientPermissionsException(string message, Exception exception) : base(message, exception) { }
        /// <summary>
        /// Called when an instance is deserialized; it is protected, so only the serialization
        /// machinery and subclasses reach it.
        /// </summary>
        protected InSufficientPermissionsException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class ProfileExportException : Exception, ISerializable
    {
        public ProfileExportException() { }
        public ProfileExportException(string message) : base(message) { }
        /// <summary>
        /// The inner exception keeps the underlying failure as the cause.
        /// </summary>
        public ProfileExportException(string message, Exception exception) : base(message, exception) { }
        protected ProfileExportException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
