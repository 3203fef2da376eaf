using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Text;

namespace BRATEDOR.Common.UI.Tools
{
    #region Severity

    /// <summary>
    /// http://msdn.microsoft.com/en-us/library/cc231198.aspx
    /// </summary>
    public enum Severity
    {
        /// <summary>
        /// Unknown Severity Type (Severity is taken from innerException). 
        /// Used to enable existing constructurs setting only the default code. This may be obsoleted some time.
        /// </summary>
        Unknown = 0,
        Success = 1,
        Information = 2,
        Warning = 3,
        Error = 4,
        FatalError = 5
    }

    #endregion

    #region BRATEDOR Exception

    /// <summary>
    /// Class BRATEDORException
    /// </summary>
    [Serializable()]
    public class BRATEDORException : Exception, IFormattable
    {
        public const int ErrorNumberNotDefined = 999;


        #region Constructors and Destructors

        /// <summary>
        /// The long code is cast to int, so values outside the int range are truncated.
        /// </summary>
        public BRATEDORException(long errorCode, string[] errorTexts)
            : this((int)errorCode, errorTexts, null)
        {
        }

        public BRATEDORException(int errorCode, string[] errorTexts)
            : this(errorCode, errorTexts, null)
        {
        }

        /// <summary>
        /// errorTexts must hold at least two entries: [0] becomes Message (the log text) and [1]
        /// becomes ErrorDisplayText. A shorter array throws IndexOutOfRangeException.
        /// </summary>
        public BRATEDORException(int errorCode, string[] errorTexts, Exception innerException)
            : base(errorTexts[0], innerException)
        {
            var severity = Severity.Unknown;

            InitFromInnerException(innerException, ref errorCode, ref severity);

            ErrorCode = errorCode;
            ErrorDisplayText = errorTexts[1];
            Severity = severity;
            ErrorDateTime = DateTime.Now;
        }

        public BRATEDORException(Severity severity, string errorLogText, string errorDisplayText, string helpLink)
            : this(severity, errorLogText, errorDisplayText, helpLink, null)
        {
        }

        /// <summary>
        /// Passes code 0 so that InitFromInnerException fills in the code.
        /// </summary>
        public BRATEDORException(Severity severity, string errorLogText, string errorDisplayText, string helpLink, Exception innerException)
            : this(0, severity, errorLogText, errorDisplayText, helpLink, innerException)
        {
        }

        public BRATEDORException(int errorCode, Severity severity, string errorLogText, string errorDisplayText, string helpLink)
            : this(errorCode, severity, errorLogText, errorDisplayText, helpLink, null)
        {
        }

        public BRATEDORException(int errorCode, Severity severity, string errorLogText, string errorDisplayText, string helpLink,
            Exception innerException)
            : base(errorLogText, innerException)
        {
            InitFromInnerException(innerException, ref errorCode, ref severity);

            ErrorCode = errorCode;
            ErrorDisplayText = errorDisplayText;
            Severity = severity;
            _helpLink = helpLink;
            ErrorDateTime = DateTime.Now;
        }

        /// <summary>
        /// Fills only the values the caller left unset (code 0, severity Unknown). Values passed in
        /// explicitly are never overwritten.
        /// </summary>
        private static void InitFromInnerException(Exception innerException, ref int refErrorCode, ref Severity refSeverity)
        {
            // Both values were given explicitly, so the inner exception is not consulted.
            if (refErrorCode != 0 && refSeverity != Severity.Unknown)
                return;
            if (innerException == null)
            {
                // With no inner exception, a missing code becomes ErrorNumberNotDefined (999).
                // Severity stays Unknown.
                if (refErrorCode == 0)
                    refErrorCode = ErrorNumberNotDefined;
                return;
            }

            // A nested BRATEDORException passes its own code and severity up the chain unchanged.
            var bratedorException = innerException as BRATEDORException;
            if (bratedorException != null)
            {
                if (refErrorCode == 0)
                    refErrorCode = bratedorException.ErrorCode;
                if (refSeverity == Severity.Unknown)
                    refSeverity = bratedorException.Severity;
                return;
            }

            var errorWrapper = new ErrorWrapper(innerException);

            // SocketException exposes its own error code, and that is taken as it is.
            var bratedorErrorCode = innerException as SocketException;
            if (bratedorErrorCode != null)
            {
                if (refErrorCode == 0)
                    refErrorCode = bratedorErrorCode.ErrorCode;
            }
            else
            {
                // Keeps the low 16 bits of the HRESULT. For example, 0x80070005 becomes 5.
                if (refErrorCode == 0)
                    refErrorCode = errorWrapper.ErrorCode & 0xFFFF; // http://msdn.microsoft.com/en-AU/library/ms681382
            }

            if (refSeverity == Severity.Unknown)
            {
                // The top two bits of the HRESULT hold the severity. For example, 0x80070005 gives
                // 2, which maps to Error.
                uint severity = (uint)(errorWrapper.ErrorCode & 0xC0000000); // http://msdn.microsoft.com/en-au/library/cc231198.aspx
                severity >>= 30;
                // Values 0 and 1 leave the severity Unknown.
                if (severity == 2)
                    refSeverity = Severity.Error;
                else if (severity == 3)
                    refSeverity = Severity.FatalError;
            }
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the error code.
        /// </summary>
        /// <value>The error code.</value>
        public int ErrorCode { get; }

        /// <summary>
        /// Gets the error date time.
        /// </summary>
        /// <value>The error date time.</value>
        public DateTime ErrorDateTime { get; }

        /// <summary>
        /// Gets the severity.
        /// </summary>
        /// <value>The severity.</value>
        public Severity Severity { get; }

        /// <summary>
        /// Gets the error display text.
        /// </summary>
        /// <value>The error display text.</value>
        public string ErrorDisplayText { get; }

        /// <summary>
        /// Gets the inner bratedor exception.
        /// </summary>
        /// <value>The inner bratedor exception.</value>
        public BRATEDORException InnerBRATEDORException => InnerException as BRATEDORException;

        /// <summary>
        /// Gets the inner error format.
        /// </summary>
        /// <value>The inner error format.</value>
        public string InnerStackTrace
        {
            get
            {
                var stackTrace = new StringBuilder();

                if (InnerException != null)
                {
                    if (InnerBRATEDORException != null)
                    {
                        // First dig down the inner BRATEDOR Exceptions
                        stackTrace = new StringBuilder(InnerBRATEDORException.InnerStackTrace);
                    }
                    else
                    {
                        // Now the original (e.g. .NET Exception)
                        stackTrace.AppendLine();
                        stackTrace.Append(InnerException.StackTrace);
                    }
                }
                else
                {
                    // This last..
                    stackTrace.AppendLine();
                    // StackTrace is null until the exception has been thrown, and then only the
                    // line break is returned.
                    stackTrace.Append(StackTrace);
                }
                return stackTrace.ToString();
            }
        }

        private string _helpLink;

		/// <summary>
		/// When overridden in a derived class, gets or sets a link to the help file associated with this exception.
		/// </summary>
		/// <returns>
		/// The help link for this exception.
		/// </returns>
		public override string HelpLink
        {
            get
            {
                // An empty or null own link falls back to the base HelpLink.
                if (string.IsNullOrEmpty(_helpLink))
                    return base.HelpLink;
                return _helpLink;
            }
            set { _helpLink = value; }
        }
        #endregion

        #region ToString

        /// <summary>
        /// Creates and returns a string representation of the current exception.
        /// </summary>
        /// <returns>
        /// A string representation of the current exception.
        /// </returns>
        public override string ToString()
        {
            return ToString(null, null);
        }

        // http://msdn.microsoft.com/en-us/library/yhd8a1k0.aspx
        /// <summary>
        /// Represents a c#-program error
        /// string format = string.Format("({0:000000}) {1}", ErrorCode, Message) + "\nat" StackTrace
        /// </summary>
        /// <param name="format"></param>
        /// <returns></returns>
        protected string ToString(string format)
        {
            return ToString(format, null);
        }

        #endregion

        #region ToString Implementation of IFormattable

        /// <summary>
        /// ToString Implementation of IFormattable
        /// (https://msdn.microsoft.com/de-de/library/system.iformattable.aspx)
        /// </summary>
        /// <param name="format">The format to use.-or- A null reference (Nothing in Visual Basic) to use the default format defined for the type of the System.IFormattable implementation.</param>
        /// <param name="formatProvider">The provider to use to format the value.-or- A null reference (Nothing in Visual Basic) to obtain the numeric format information from the current locale setting of the operating system.</param>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            if (format == null)
                format = "F";
            StringBuilder stringBuilder;
            switch (format)
            {
                case "F": // Full
                    // The code is zero-padded to six digits. For example, 42 gives "(000042)
                    // message".
                    stringBuilder = new StringBuilder(string.Format("({0:000000}) {1}", ErrorCode, Message));
                    if (InnerException != null)
                    {
                        string innerException;
                        if (InnerBRATEDORException != null)
                        {
                            // Nested BRATEDORExceptions are written in "M" form, which gives one
                            // indented line per nesting level.
                            innerException = InnerBRATEDORException.ToString("M");
                        }
                        else
                        {
                            innerException = InnerException.GetType().Name + ": " + InnerException.Message;
                        }
                        stringBuilder.AppendLine();
                        stringBuilder.Append("  " + innerException);
                    }
                    if (!string.IsNullOrEmpty(InnerStackTrace))
                    {
                        stringBuilder.AppendLine();
                        stringBuilder.Append(InnerStackTrace);
                    }
                    if (!string.IsNullOrEmpty(StackTrace))
                    {
                        stringBuilder.AppendLine();
                        stringBuilder.Append(StackTrace);
                    }
                    break;
                case "M": // Message only
                    stringBuilder = new StringBuilder(string.Format("({0:000000}) {1}", ErrorCode, Message));
                    if (InnerException != null)
                    {
                        string innerException;
                        if (InnerBRATEDORException != null)
                        {
                            innerException = InnerBRATEDORException.ToString("M");
                        }
                        else
                        {
                            innerException = InnerException.GetType().Name + ": " + InnerException.Message;
                        }
                        stringBuilder.AppendLine();
                        stringBuilder.Append("  " + innerException);
                    }
                    break;
                default:
                    // Any format other than null, "F" or "M" gives this marker text instead of
                    // throwing.
                    stringBuilder = new StringBuilder("<<bad format>>");
                    break;
            }

            return stringBuilder.ToString();
        }

        #endregion

        #region Serializable Constructor, GetObjectData (De-/SERIALISATION FOR NETWORK and so on)

        /// <summary>
        /// Initializes a new instance of the <see cref="BRATEDORException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        [SecuritySafeCritical]
        protected BRATEDORException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // The keys must match the names written in GetObjectData.
            ErrorCode = info.GetInt32("ErrorCode");
            ErrorDisplayText = info.GetString("ErrorDisplayText");
            ErrorDateTime = info.GetDateTime("ErrorDateTime");
            Severity = (Severity)info.GetValue("Severity", typeof(Severity));
            _helpLink = info.GetString("HelpLink");
        }

        /// <summary>
        /// When overridden in a derived class, sets the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> object with the parameter name and additional exception information.
        /// </summary>
        /// <exception cref="T:System.ArgumentNullException">
        /// The info parameter is null.
        /// </exception>
        /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> object that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> structure that contains contextual information about the source or destination.</param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ErrorCode", ErrorCode);
            info.AddValue("ErrorDisplayText", ErrorDisplayText);
            info.AddValue("ErrorDateTime", ErrorDateTime, typeof(DateTime));
            info.AddValue("Severity", Severity, typeof(Severity));
            // The private field is stored instead of HelpLink, so the base fallback is not saved
            // as the exception's own link.
            info.AddValue("HelpLink", _helpLink, typeof(string));
        }

        #endregion
    }
    #endregion
}
