/*
 * Holds an integer value and turns it into display text and colors through an optional handler.
 * Changing OriginalValue raises notifications for it and for ValueText, BackColor and ForeColor,
 * since those are computed on each read. It then calls the OnOriginalValueChanged hook for derived
 * classes.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.CompilerServices;


namespace BRATEDOR.Stockyard.Common.Enum
{
  public abstract class EnumValue : INotifyPropertyChanged
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _originalValue;
    private readonly IEnumValueHandler? _handler;

    protected EnumValue(int value, IEnumValueHandler? handler)
    {
      _originalValue = value;
      _handler = handler;
    }

    public int OriginalValue
    {
      get => _originalValue;
      set
      {
        if (_originalValue == value) return;

        _originalValue = value;
        NotifyPropertyChanged(nameof(OriginalValue));
        NotifyPropertyChanged(nameof(ValueText));
        NotifyPropertyChanged(nameof(BackColor));
        NotifyPropertyChanged(nameof(ForeColor));

        // Runs after all notifications, so an override sees the new value already announced.
        OnOriginalValueChanged();
      }
    }

    protected virtual void OnOriginalValueChanged()
    { }

    /// <summary>
    /// Without a handler, or when it returns null, the value 3 reads as ?3?.
    /// </summary>
    public string ValueText => _handler?.GetValueText(OriginalValue) ??
                               $"?{OriginalValue}?";

    public Color BackColor => _handler?.GetValueBackColor(OriginalValue) ??
                              Color.Empty;

    public Color ForeColor => _handler?.GetValueForeColor(OriginalValue) ??
                              Color.Empty;


    public event PropertyChangedEventHandler? PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
