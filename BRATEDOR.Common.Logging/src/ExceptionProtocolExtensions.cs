/*
 * Renders an exception and its chain of inner exceptions as indented log text. The GetProtocolText
 * overloads all funnel into the four-argument one, which writes an optional intro message, a
 * header line (optional timestamp, app version text, optional Bratedor error code) and
 * continuation lines behind a "|" gutter. It then adds any requested detail lines and recurses
 * through inner exceptions, indenting one more space per level. Two types from other assemblies
 * are resolved by name and read through reflection, so their extra data appears only if that type
 * is loadable and the exception's runtime type matches it exactly. GetDisplayText and
 * GetStackTraceText give simpler views: messages only, or one stack trace block per exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace BRATEDOR.Common.Logging
{
  /// <summary>
  /// Extension Methoden zu Exceptions
  /// </summary>
  public static class ExceptionProtocolExtensions
  {
    private const string NativeSqlErrorLineFormat = "{0}[Native:{1:000000} SQL:{2}] {3}";
    /// <summary>
    /// Arguments are indent, label and value, e.g. indent "   ", label "Help:       " and a link
    /// give "   | Help:       " followed by the link.
    /// </summary>
    private const string DetailLineFormat = "{0}| {1}{2}";

    /// <summary>
    /// Lazy computes the version text once, on first use, and every later call reuses it, including
    /// the "(V:??)" fallback if that first attempt failed.
    /// </summary>
    private static readonly Lazy<string> _appVersionText = new Lazy<string>(GetAppVersionText);
    /// <summary>
    /// Resolved by name with throwOnError false, so the library needs no reference to that
    /// assembly; if it is not loaded the field stays null and every Bratedor lookup below returns
    /// null.
    /// </summary>
    private static Type _bratedorExceptionType = Type.GetType("BRATEDOR.Infrastructure.Common.BRATEDORException, BRATEDOR.Infrastructure.Common.UI", false);
    /// <summary>
    /// Resolved the same way as the Bratedor type; if it is not found, GetEventTopicExceptions
    /// returns an empty sequence and such exceptions are formatted like any other.
    /// </summary>
    private static Type _eventTopicExceptionType = Type.GetType("Microsoft.Practices.CompositeUI.EventBroker.EventTopicException, microsoft.practices.compositeui", false);

    /// <summary>
    /// Die Datumsformatierung.
    /// </summary>
    public const string ProtDateTimeFormat = "yy-MM-dd HH:mm:ss.ffff";

    /// <summary>
    /// Microsoft Exception mit InnerExceptions/ErrorDetails in Intertext-Format
    /// </summary>
    /// <param name="exc">Exception</param>
    /// <returns>InnerExceptions in Intertext-Format</returns>
    public static string GetProtocolText(this Exception exc)
    {
      // Defaults: timestamped header, no intro message, no detail lines.
      return GetProtocolText(exc, true);
    }

    /// <summary>
    /// Microsoft Exception mit InnerExceptions/ErrorDetails in Intertext-Format
    /// </summary>
    /// <param name="exc">Exception</param>
    /// <param name="addErrorDateTime">Datum der Exception vorstellen</param>
    /// <returns>InnerExceptions in Intertext-Format</returns>
    public static string GetProtocolText(this Exception exc, bool addErrorDateTime)
    {
      return GetProtocolText(exc, addErrorDateTime, ExceptionProtocolDetails.None);
    }

    /// <summary>
    /// Microsoft Exception mit InnerExceptions/ErrorDetails in Intertext-Format
    /// </summary>
    /// <param name="exc">Exception</param>
    /// <param name="addErrorDateTime">Datum der Exception vorstellen</param>
    /// <param name="protocolDetail">Detailinformation.</param>
    /// <returns>InnerExceptions in Intertext-Format</returns>
    public static string GetProtocolText(this Exception exc, bool addErrorDateTime, ExceptionProtocolDetails protocolDetail)
    {
      return GetProtocolText(exc, addErrorDateTime, null, protocolDetail);
    }

    /// <summary>
    /// Microsoft Exception mit InnerExceptions/ErrorDetails in Intertext-Format
    /// </summary>
    /// <param name="exc">Exception</param>
    /// <param name="addErrorDateTime">Datum der Exception vorstellen</param>
    /// <param name="message">Einleitende Message.</param>
    /// <param name="protocolDetail">Detailinformation.</param>
    /// <returns>InnerExceptions in Intertext-Format</returns>
    public static string GetProtocolText(this Exception exc, bool addErrorDateTime, string message, ExceptionProtocolDetails protocolDetail)
    {
      // The "{{null}}" literal is not passed through String.Format, so it is returned with its
      // braces doubled as written.
      if (exc == null)
      {
        if (String.IsNullOrEmpty(message))
        {
          return "{{null}}";
        }
        else
        {
          return message;
        }
      }

      StringBuilder protText = new StringBuilder();

      // Width of the timestamp column; it stays 0 without a timestamp, so continuation lines and
      // inner exceptions then start at column 0.
      int offsetLength = 0;

      bool first = true;

      int? bratedorErrorCode = GetBratedorErrorCode(exc);
      // A Bratedor exception supplies its own time; otherwise the current local time is used, i.e.
      // the time of formatting.
      DateTime errorDateTime = GetBratedorErrorDateTime(exc) ?? DateTime.Now;
      // E.g. error code 42 gives "[000042]"; non-Bratedor exceptions get an empty string.
      string bratedorErrorCodeText = bratedorErrorCode.HasValue ? String.Format("[{0:000000}]", bratedorErrorCode.Value) : "";
      string versionText = AppVersionText;

      // The intro message takes the timestamp; addErrorDateTime is then cleared so the exception's
      // own header line is written without a second timestamp.
      if (!String.IsNullOrEmpty(message))
      {
        if (addErrorDateTime)
        {
          protText.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}", errorDateTime.ToString(ProtDateTimeFormat), message);
          protText.AppendLine();
          // ProtDateTimeFormat has 22 characters and its formatted output is also 22 wide, so
          // offsetLength becomes 23 (timestamp plus one space).
          offsetLength = ProtDateTimeFormat.Length + 1;
        }
        else
        {
          protText.AppendLine(message);
        }
        addErrorDateTime = false;
      }
      // Splits on both CRLF and LF; empty entries are dropped, so an empty message writes no
      // header line at all and only details and inner exceptions follow.
      string[] messageLines = exc.Message.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
      string offsetText = null;
      foreach (string messageLine in messageLines)
      {
        if (first)
        {
          if (addErrorDateTime)
          {
            protText.AppendFormat(CultureInfo.InvariantCulture, "{0} {1}{2} {3}", errorDateTime.ToString(ProtDateTimeFormat), versionText, bratedorErrorCodeText, messageLine);
            offsetLength = ProtDateTimeFormat.Length + 1;
          }
          else
          {
            protText.Append(versionText + bratedorErrorCodeText + " " + messageLine);
          }
          first = false;
        }
        else
        {
          if (offsetText == null)
          {
            // Built once, on the first continuation line: blanks as wide as the version text and
            // error code so continuation text starts under the header's message text.
            offsetText = "".PadRight(versionText.Length, ' ') + "".PadRight(bratedorErrorCodeText.Length, ' ');
          }
          // E.g. offsetLength 23 and version "(V:5.3)" give 23 spaces, "|", 7 spaces, one space,
          // then the line.
          string messageLineTotal = "".PadRight(offsetLength, ' ') + "|" + offsetText + " " + messageLine;
          protText.AppendLine();
          protText.Append(messageLineTotal);
        }
      }

      // The top-level exception uses indent level 0; its inner chain starts at level 1.
      AppendProtocolDetailText(protText, exc, offsetLength, 0, protocolDetail);

      AppendInnerExceptionProtocolText(protText, exc.InnerException, offsetLength, 1, protocolDetail);

      return protText.ToString();
    }

    private static string AppVersionText
    {
      get { return _appVersionText.Value; }
    }

    private static string GetAppVersionText()
    {
      try
      {
        // GetEntryAssembly can return null when there is no managed entry point, hence the
        // fallback to this library's assembly.
        Version version = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
        // A build number of 0 is taken as a sign the entry assembly carries no useful version, and
        // this library's assembly version is used instead.
        if (version.Build == 0) //.NETStandard based version?
        {
          version = Assembly.GetExecutingAssembly().GetName().Version;
        }

        return String.Format("(V:{0}.{1})", version.Build, version.Revision);
      }
      catch
      {
        return "(V:??)";
      }
    }

    /// <summary>
    /// All four Bratedor readers look the property up by name on every call and invoke its getter
    /// without arguments; the value is unboxed or formatted as shown.
    /// </summary>
    private static int? GetBratedorErrorCode(this Exception exc)
    {
      // Exact type match only; subclasses of the Bratedor exception are treated like any other
      // exception.
      if (_bratedorExceptionType == null || exc.GetType() != _bratedorExceptionType)
      {
        return null;
      }
      MethodInfo methodInfo = _bratedorExceptionType.GetProperty("ErrorCode").GetGetMethod();
      return (int)methodInfo.Invoke(exc, null);
    }

    private static DateTime? GetBratedorErrorDateTime(this Exception exc)
    {
      if (_bratedorExceptionType == null || exc.GetType() != _bratedorExceptionType)
      {
        return null;
      }
      MethodInfo methodInfo = _bratedorExceptionType.GetProperty("ErrorDateTime").GetGetMethod();
      return (DateTime)methodInfo.Invoke(exc, null);
    }

    private static string GetBratedorSeverity(this Exception exc)
    {
      if (_bratedorExceptionType == null || exc.GetType() != _bratedorExceptionType)
      {
        return null;
      }
      MethodInfo methodInfo = _bratedorExceptionType.GetProperty("Severity").GetGetMethod();
      // Formatting with "{0}" turns a null value into an empty string, which makes
      // AppendProtocolDetailText skip the Severity line.
      return String.Format("{0}", methodInfo.Invoke(exc, null));
    }

    private static string GetBratedorErrorDisplayText(this Exception exc)
    {
      if (_bratedorExceptionType == null || exc.GetType() != _bratedorExceptionType)
      {
        return null;
      }
      MethodInfo methodInfo = _bratedorExceptionType.GetProperty("ErrorDisplayText").GetGetMethod();
      return (string)methodInfo.Invoke(exc, null);
    }

    private static IEnumerable<Exception> GetEventTopicExceptions(this Exception exc)
    {
      if (_eventTopicExceptionType == null || exc.GetType() != _eventTopicExceptionType)
      {
        return Enumerable.Empty<Exception>();
      }
      MethodInfo methodInfo = _eventTopicExceptionType.GetProperty("Exceptions").GetGetMethod();
      // The getter's result is cast to IEnumerable<Exception>; each element is then formatted as a
      // child of the event topic exception.
      return (IEnumerable<Exception>)methodInfo.Invoke(exc, null);
    }

    /// <summary>
    /// Each exception writes its message lines and details at spaceLevel, any event topic children
    /// at spaceLevel + 1, and finally its InnerException at spaceLevel + 1; recursion ends at the
    /// first null.
    /// </summary>
    private static void AppendInnerExceptionProtocolText(StringBuilder protText, Exception exc, int baseSpaceCount, int spaceLevel, ExceptionProtocolDetails protocolDetail)
    {
      if (exc == null)
      {
        return;
      }
      int? bratedorErrorCode = GetBratedorErrorCode(exc);
      // Bratedor exceptions are prefixed only with their zero-padded error code, without type name
      // or HRESULT.
      if (_bratedorExceptionType != null && exc.GetType() == _bratedorExceptionType)
      {
        string bratedorErrorCodeText = bratedorErrorCode.HasValue ? String.Format("[{0:000000}]", bratedorErrorCode.Value) : "";
        AppendMessgeLines(protText, exc, baseSpaceCount, spaceLevel, bratedorErrorCodeText);
        AppendProtocolDetailText(protText, exc, baseSpaceCount, spaceLevel, protocolDetail);
      }
      else
      {
        // ErrorWrapper exposes the exception's HRESULT as ErrorCode, printed in lowercase hex,
        // e.g. "[InvalidOperationException(0x80131509)]".
        ErrorWrapper error = new ErrorWrapper(exc);
        if (_eventTopicExceptionType != null && exc.GetType() == _eventTopicExceptionType)
        {
          AppendMessgeLines(protText, exc, baseSpaceCount, spaceLevel, String.Format("[{0}(0x{1:x})]", exc.GetType().Name, error.ErrorCode));
          AppendProtocolDetailText(protText, exc, baseSpaceCount, spaceLevel, protocolDetail);

          foreach (Exception innerExc in exc.GetEventTopicExceptions())
          {
            AppendInnerExceptionProtocolText(protText, innerExc, baseSpaceCount, spaceLevel + 1, protocolDetail);
          }
        }
        else
        {
          AppendMessgeLines(protText, exc, baseSpaceCount, spaceLevel, String.Format("[{0}(0x{1:x})]", exc.GetType().Name, error.ErrorCode));
          AppendProtocolDetailText(protText, exc, baseSpaceCount, spaceLevel, protocolDetail);
        }
      }
      AppendInnerExceptionProtocolText(protText, exc.InnerException, baseSpaceCount, spaceLevel + 1, protocolDetail);
    }

    private static void AppendMessgeLines(this StringBuilder protText, Exception exc, int baseSpaceCount, int spaceLevel, string prefixText)
    {
      string[] messageLines = exc.Message.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
      for (int i = 0; i< messageLines.Length; i++)
      {
        if (i == 1)
        {
          // From the second line on the prefix is replaced by blanks of equal width, so
          // continuation text lines up under the first line's text.
          prefixText = "".PadRight(prefixText.Length, ' ');
        }
        // First line: indent, prefix, space, text. Later lines: indent, "|", blank prefix, text.
        // The indent is baseSpaceCount + spaceLevel spaces, e.g. 23 + 1 = 24.
        string messageLine = String.Format(i == 0 ? "{0}{1} {2}" : "{0}|{1}{2}", "".PadRight(baseSpaceCount + spaceLevel, ' '), prefixText, messageLines[i]);
        protText.AppendLine();
        protText.Append(messageLine);
      }
    }

    private static string GetExceptionTypeName(Exception exc, int baseSpaceCount, int spaceLevel, int errorCode)
    {
      return String.Format("{0}[{1}(0x{2:x})] Errors:", "".PadRight(baseSpaceCount + spaceLevel, ' '), exc.GetType().Name, errorCode);
    }

    private static void AppendProtocolDetailText(StringBuilder protText, Exception exc, int baseSpaceCount, int spaceLevel, ExceptionProtocolDetails protocolDetail)
    {
      // ExceptionProtocolDetails is tested bit by bit below; None writes nothing at all.
      if (protocolDetail == ExceptionProtocolDetails.None)
      {
        return;
      }

      string offsetText = "".PadRight(baseSpaceCount + spaceLevel, ' ');

      // The help line needs both a non-empty HelpLink and the ErrorHelpKey flag.
      if (!String.IsNullOrEmpty(exc.HelpLink) && (protocolDetail & ExceptionProtocolDetails.ErrorHelpKey) == ExceptionProtocolDetails.ErrorHelpKey)
      {
        protText.AppendLine();
        protText.Append(String.Format(DetailLineFormat, offsetText, "Help:       ", exc.HelpLink));
      }

      if ((protocolDetail & ExceptionProtocolDetails.Severity) == ExceptionProtocolDetails.Severity)
      {
        // Only an exception of the exact Bratedor type yields a severity; all others give null and
        // no line.
        string severity = exc.GetBratedorSeverity();
        if (!String.IsNullOrEmpty(severity))
        {
          protText.AppendLine();
          protText.Append(String.Format(DetailLineFormat, offsetText, "Severity:   ", severity));
        }
      }

      if (!String.IsNullOrEmpty(exc.StackTrace) && (protocolDetail & ExceptionProtocolDetails.StackTrace) == ExceptionProtocolDetails.StackTrace)
      {
        string[] traceLines = exc.StackTrace.Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i<traceLines.Length; i++)
        {
          protText.AppendLine();
          // Leading spaces of each trace frame are trimmed; the first frame carries the
          // "StackTrace: " label and later frames a blank label of the same 12-character width.
          protText.Append(String.Format(DetailLineFormat, offsetText, i == 0 ? "StackTrace: " : "            ", traceLines[i].TrimStart(' ')));
        }
      }
    }

    /// <summary>
    /// Microsoft Exception mit InnerExceptions Intertext-Format.
    /// Alle Exceptions werden dabei neu per ToString dargestellt. Alle Zwischen-StackTraces fehlen dabei.
    /// </summary>
    /// <param name="exc">Exception</param>
    /// <returns>InnerExceptions in Intertext-Format</returns>
    public static string GetDisplayText(this Exception exc)
    {
      if (exc == null)
      {
        // As in GetProtocolText, the braces are returned doubled because the string is not
        // formatted.
        return "{{null}}";
      }
      StringBuilder displayText = new StringBuilder();
      AppendDisplayText(displayText, exc, 0, 0);
      return displayText.ToString();
    }

    private static void AppendDisplayText(StringBuilder displayText, Exception exc, int baseSpaceCount, int spaceLevel)
    {
      if (exc == null)
      {
        return;
      }
      // A Bratedor display text replaces the technical message when present.
      string[] messages = (GetBratedorErrorDisplayText(exc) ?? exc.Message).Split(new string[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);
      // Indent grows by one space per nesting level; messages are not prefixed with type or code.
      string offsetText = "".PadRight(baseSpaceCount + spaceLevel, ' ');
      bool noNewLine = true;
      foreach (string message in messages)
      {
        string line = offsetText + message;
        // A line break precedes every line except the very first of the top-level exception, so
        // the text never starts with a blank line while each inner exception begins on a new line.
        if (spaceLevel != 0 || !noNewLine)
        {
          displayText.AppendLine();
        }
        displayText.Append(line);
        noNewLine = false;
      }

      // Only the InnerException chain is followed; event topic child exceptions are not part of
      // this text.
      AppendDisplayText(displayText, exc.InnerException, baseSpaceCount, spaceLevel + 1);
    }

    /// <summary>
    /// Microsoft Exception mit den die Stack-Informationen aller.
    /// </summary>
    /// <param name="exc">Exception</param>
    /// <returns>InnerExceptions in Intertext-Format</returns>
    public static string GetStackTraceText(this Exception exc)
    {
      if (exc == null)
      {
        return "{{null}}";
      }
      StringBuilder stackTraceText = new StringBuilder();
      // Each block is a "[TypeName]" line and the stack trace, or "   ---" when the exception has
      // none.
      stackTraceText.AppendLine("[" + exc.GetType().Name + "]");
      stackTraceText.Append(String.IsNullOrEmpty(exc.StackTrace) ? "   ---" : exc.StackTrace);
      AppendStackTraceText(stackTraceText, exc.InnerException);
      return stackTraceText.ToString();
    }

    private static void AppendStackTraceText(this StringBuilder stackTraceText, Exception exc)
    {
      if (exc == null)
      {
        return;
      }
      // The extra line break ends the previous trace so blocks follow outer to inner, each
      // starting on its own line.
      stackTraceText.AppendLine();
      stackTraceText.AppendLine("[" + exc.GetType().Name + "]");
      stackTraceText.Append(String.IsNullOrEmpty(exc.StackTrace) ? "   ---" : exc.StackTrace);
      AppendStackTraceText(stackTraceText, exc.InnerException);
    }
  }
}
