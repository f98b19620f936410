using System;
using System.Runtime.Serialization;

namespace syneNor.CmdLineParser
{
    /// <summary>
    /// Signals that an error has occurred whilst attempting to parse the command line.
    /// </summary>
    [System.Serializable()]
    public sealed class CmdLineParserException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineParserException"/> class.
        /// </summary>
        public CmdLineParserException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineParserException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public CmdLineParserException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineParserException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="command">The command.</param>
        /// <param name="innerException">The exception that is the cause of the current exception, or a null reference if no inner exception is specified.</param>
        public CmdLineParserException(string message, string command, Exception innerException)
            : base(message, innerException)
        {
            // Command is the long name of the matched command, or null when the failure happened
            // before any command was matched. CmdLineApp passes it to RenderHelp so the help
            // covers that command.
            this.Command = command;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineParserException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        /// <param name="command">The command.</param>
        public CmdLineParserException(string message, string command)
            : this(message, command, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineParserException"/> class.
        /// </summary>
        /// <param name="message">The error message that explains the reason for the exception.</param>
        public CmdLineParserException(string message)
            : this(message, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CmdLineParserException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> of the instance.</param>
        /// <param name="context">The <see cref="StreamingContext"/> of the stream.</param>
        private CmdLineParserException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info != null)
            {
                // Command is restored under the same key that GetObjectData writes; a null value
                // round-trips as null.
                this.Command = info.GetString("Command");
            }
        }

        /// <summary>
        /// Gets a the command that matches for which the exception occurred.
        /// </summary>
        /// <value>The affected command.</value>
        public string Command { get; private set; }

        /// <summary>
        /// Converts to string representation.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            // Only the message is returned, without type or stack trace, so printing the exception
            // gives plain user-facing text.
            return this.Message;
        }

        /// <summary>
        /// Gets object data for serialization.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> to populate with data. </param>
        /// <param name="context">The <see cref="StreamingContext"/> for this serialization.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            if (info != null)
            {
                info.AddValue("Command", this.Command);
            }
        }
    }
}
