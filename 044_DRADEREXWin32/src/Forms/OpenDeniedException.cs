/*
 * Declares a serializable exception deriving from the data-container contract's
 * OpenDeniedException, with every constructor passing its arguments unchanged to the base.
 */
using System;
using System.Runtime.Serialization;


namespace DRADEREX.Win32.Forms
{
    [Serializable]
    public class OpenDeniedException : draderex.DataContainerContract.OpenDeniedException
    {
        public OpenDeniedException() : base() { }
        public OpenDeniedException(string message) : base(message) { }
        public OpenDeniedException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Serialization constructor that hands the stored info and context to the base, which
        /// restores the message and inner exception.
        /// </summary>
        protected OpenDeniedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
