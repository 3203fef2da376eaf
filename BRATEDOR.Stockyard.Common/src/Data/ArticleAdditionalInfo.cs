/*
 * Pairs an article with an optional delivery unit and raises PropertyChanged whenever that unit is
 * replaced, so bound views can follow the assignment.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace BRATEDOR.Stockyard.Common.Data
{
  public class ArticleAdditionalInfo : INotifyPropertyChanged
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IDeliveryUnit? _deliveryUnit;

    public ArticleAdditionalInfo(IArticleInfo article)
    {
      Article = article;
    }

    public IArticleInfo Article { get; }

    public IDeliveryUnit? DeliveryUnit
    {
      get => _deliveryUnit;
      set
      {
        // Assigning the same unit instance again raises no event.
        if (_deliveryUnit == value) return;

        _deliveryUnit = value;
        NotifyPropertyChanged(nameof(DeliveryUnit));
      }
    }


    public event PropertyChangedEventHandler? PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
