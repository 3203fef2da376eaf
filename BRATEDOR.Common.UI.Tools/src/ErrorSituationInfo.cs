/*
 * Holds the error state a UI binds to: whether an error is shown, its text, the exception behind
 * it and a command for showing details, raising PropertyChanged for each. Set stores either fixed
 * text or a text callback and clears the other, Reset clears everything, and Init resets before
 * swapping the command. DisplayText is worked out on each read.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.ComponentModel;



namespace BRATEDOR.Common.UI.Tools
{
  public class ErrorSituationInfo : INotifyPropertyChanged
  {
    private readonly string _displayTextPrefix;

    /// <summary>
    /// Starts true, so a new instance reports an error until Reset or Init runs.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isError = true;
    private string _displayText;
    private Func<string> _displayTextCallback;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Exception _details;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ICommand _showDetailsCommand;


  #region Constructors
    
    public ErrorSituationInfo(
      string displayTextPrefix = null, ICommand showDetailsCommand = null)
    {
      _showDetailsCommand = showDetailsCommand;

      // With no prefix, _displayTextPrefix stays null, and null + text in C# yields just the text,
      // so later concatenations still work.
      if (string.IsNullOrEmpty(displayTextPrefix))
      {
        return;
      }

      // For example, prefix "Load" gives "Load - " and the designer text "Load - *For designer*".
      _displayTextPrefix = displayTextPrefix + " - ";
      _displayText       = _displayTextPrefix + "*For designer*";
    }
    
  #endregion

    
    public void Init(ICommand showDetailsCommand)
    {
      Reset();
      ShowDetailsCommand = showDetailsCommand;
    }

    public void Reset()
    {
      IsError                 = false;
      _displayTextCallback    = null;
      _displayText            = null;
      // DisplayText has no setter, so its change is announced by hand after the fields change.
      NotifyPropertyChanged("DisplayText");
      Details                 = null;
    }

    public void Set(string errorDisplayText, Exception exc)
    {
      _displayTextCallback    = null;
      _displayText            = _displayTextPrefix + errorDisplayText;
      NotifyPropertyChanged("DisplayText");
      Details                 = exc;
      IsError                 = true;
    }

    public void Set(Func<string> errorDisplayTextCallback, Exception exc = null)
    {
      _displayTextCallback    = errorDisplayTextCallback;
      _displayText            = null;
      NotifyPropertyChanged("DisplayText");
      Details                 = exc;
      IsError                 = true;
    }


    public bool IsError
    {
      get { return _isError; }
      private set
      {
        // Skips the event when the value is unchanged.
        if (_isError == value) return;
        _isError = value;
        NotifyPropertyChanged("IsError");
      }
    }

    public string DisplayText
    {
      get
      {
        string text = _displayText;
        
        // Fixed text wins; each Set clears the other source, so at most one of the two is set.
        if (text == null)
        {
          if (_displayTextCallback == null)
          {
            return null;
          }

          // The callback runs on every read and its result is not cached, so a re-read picks up
          // new text.
          text = _displayTextPrefix + _displayTextCallback.Invoke();
        }
        
        return text;
      }
    }

    public Exception Details
    {
      get { return _details; }
      private set
      {
        // Compares references, so a distinct but equal exception still raises the events.
        if (ReferenceEquals(_details, value)) return;
        _details = value;
        NotifyPropertyChanged("Details");
        // IsDetail is derived from Details, so both are announced together.
        NotifyPropertyChanged("IsDetail");
      }
    }

    public bool IsDetail
    {
      get { return Details != null; }
    }

    public ICommand ShowDetailsCommand
    {
      get { return _showDetailsCommand; }
      set
      {
        if (ReferenceEquals(_showDetailsCommand, value)) return;
        _showDetailsCommand = value;
        NotifyPropertyChanged("ShowDetailsCommand");
      }
    }
    
    
    
 #region Interface INotifyPropertyChanged
    
    public event PropertyChangedEventHandler PropertyChanged;

    protected void NotifyPropertyChanged(
      [CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

  #endregion
    
  }
}
