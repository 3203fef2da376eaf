using System;
using System.Text;

using BRATEDOR.Common.Logging;


namespace BRATEDOR.Common.UI.Tools
{

public class ErrorHandlingService : IErrorHandlingService, IDisposable
{
  private readonly FileLog _protocol = new FileLog();
  
  
  public ErrorHandlingService(
    string protocolFullFileName, 
    long maxProtocolFileSize)
  : this(protocolFullFileName, maxProtocolFileSize, Encoding.Default)
  {
  }
  
  public ErrorHandlingService(
    string protocolFullFileName, 
    long maxProtocolFileSize, 
    Encoding encoding)
  : this(protocolFullFileName, maxProtocolFileSize, encoding, 
    ExceptionProtocolDetails.All)
  {
  }
  
#if NETSTANDARD2_0
  public ErrorHandlingService(
    string protocolFullFileName, 
    long maxProtocolFileSize, 
    Encoding encoding,
    ExceptionProtocolDetails protocolDetail)
#else
  public ErrorHandlingService(
    string protocolFullFileName, 
    long maxProtocolFileSize, 
    Encoding encoding,
    ExceptionProtocolDetails protocolDetail)
#endif

  {
    ProtocolDetail = protocolDetail;
    
    _protocol.Open(protocolFullFileName, 0, 
      maxProtocolFileSize, encoding);
    
    _protocol.WriteDateTime = false; // sonst erscheint es pro exception
  }


#region IErrorHandlingService

  Exception IErrorHandlingService.CreateException(
    Exception exc, Severity severity, 
    string helpKey, string errorLogText, string errorDisplayText)
  {
    return CreateException(
      exc, severity, helpKey, errorLogText, errorDisplayText);
  }

  Exception IErrorHandlingService.CreateException(
    Exception exc, Severity severity, 
    string helpKey, string errorLogAndDisplayText)
  {
    return CreateException(
      exc, severity, helpKey, errorLogAndDisplayText);
  }

  Exception IErrorHandlingService.CreateException(
    Exception exc, Severity severity, string helpKey)
  {
    return CreateException(exc, severity, helpKey);
  }

#endregion
  

  public static Exception CreateException(
    Exception exc, Severity severity, 
    string helpKey, string errorLogText, string errorDisplayText)
  {
    return new BRATEDORException(
      severity, errorLogText, errorDisplayText, helpKey, exc);
  }

  public static Exception CreateException(
    Exception exc, Severity severity, 
    string helpKey, string errorLogAndDisplayText)
  {
    return new BRATEDORException(
      severity, errorLogAndDisplayText, errorLogAndDisplayText, 
      helpKey, exc);
  }

  public static Exception CreateException(
    Exception exc, Severity severity, string helpKey)
  {
    return new BRATEDORException(severity, "", "", helpKey, exc);
  }
  
  
#region Register()

#if NETSTANDARD2_0
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogText, string errorDisplayText)
#else
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogText, string errorDisplayText)
#endif
  {
    return Register(
      new BRATEDORException(
        severity, errorLogText, errorDisplayText, 
        helpKey, exc));
  }

#if NETSTANDARD2_0
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogAndDisplayText)
#else
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogAndDisplayText)
#endif
  {
    return Register(
      new BRATEDORException(
        severity, errorLogAndDisplayText, errorLogAndDisplayText, 
        helpKey, exc));
  }

#if NETSTANDARD2_0
  public Exception Register(
    Exception exc, Severity severity, string helpKey)
#else
  public Exception Register(
    Exception exc, Severity severity, string helpKey)
#endif
  {
    return Register(new BRATEDORException(severity, "", "", helpKey, exc));
  }

#if NETSTANDARD2_0
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogText, string errorDisplayText, 
    ExceptionProtocolDetails protocolDetail)
#else
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogText, string errorDisplayText, 
    ExceptionProtocolDetails protocolDetail)
#endif
  {
    return Register(
      new BRATEDORException(
        severity, errorLogText, errorDisplayText, 
        helpKey, exc),
      protocolDetail);
  }

#if NETSTANDARD2_0
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogAndDisplayText, 
    ExceptionProtocolDetails protocolDetail)
#else
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, string errorLogAndDisplayText, 
    ExceptionProtocolDetails protocolDetail)
#endif
  {
    return Register(
      new BRATEDORException(
        severity, errorLogAndDisplayText, errorLogAndDisplayText, 
        helpKey, exc),
      protocolDetail);
  }

#if NETSTANDARD2_0
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, ExceptionProtocolDetails protocolDetail)
#else
  public Exception Register(
    Exception exc, Severity severity, 
    string helpKey, ExceptionProtocolDetails protocolDetail)
#endif
  {
    return Register(
      new BRATEDORException(severity, "", "", helpKey, exc),
      protocolDetail);
  }

  public void Flush(bool silent)
  {
    _protocol.FlushProtocol(silent);
  }


  public ExceptionProtocolDetails ProtocolDetail { get; set; }
  

  protected BRATEDORException Register(BRATEDORException exception)
  {
    return Register(exception, ProtocolDetail);
  }

  protected BRATEDORException Register(BRATEDORException exception,
      ExceptionProtocolDetails protocolDetail)
  {
    Write(exception, protocolDetail);
    
    return exception;
  }
  

  protected void Write(Exception exception, 
    ExceptionProtocolDetails protocolDetail)
  {
    string protText = ExceptionProtocolExtensions.GetProtocolText(
      exception, true, protocolDetail);
    Write(exception, protText);
  }


  protected virtual void Write(Exception exception, string protText)
  {
    if (_protocol.IsOpen)
    {
      _protocol.Write(protText, 10);
    }
  }
  
#endregion

#region Methods for IDisposable Pattern

  public void Dispose()
  {
    Dispose(true);
    System.GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing)
  {
    if ( disposing )
    {
      _protocol.Close();
    }
  }

#endregion

}

}
