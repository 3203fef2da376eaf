/*
 * Wraps a store position, forwarding its identity and geometry members to that parent, and adds
 * the packages lying on it plus a marked flag. The packages are copied into a private observable
 * collection at construction and exposed only through a read-only view, so outside code can watch
 * the list but not change it. Derived classes decide marking in SetMarked and set IsMarked through
 * its protected setter.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace BRATEDOR.Stockyard.Common.Data
{
  public abstract class StorePositionWithPackagesBase : IStorePositionWithPackages
  {
    private ObservableCollection<IPackage> InnerPackages { get; } = 
      new ObservableCollection<IPackage>();

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _isMarked;

    protected StorePositionWithPackagesBase(IStorePosition parent,
      IEnumerable<IPackage> packages)
    {
      Parent = parent;
      foreach (var aPackage in packages)
        InnerPackages.Add(aPackage);

      // The read-only wrapper reflects InnerPackages live rather than a snapshot, so PackageCount
      // and ExistPackage follow it.
      Packages = new ReadOnlyObservableCollection<IPackage>(InnerPackages);
    }


    private IStorePosition Parent { get; }

    public int Id => Parent.Id;
    public string Key => Parent.Key;
    public int StoreId => Parent.StoreId;
    public string? Description => Parent.Description;
    public int XMatrixPosition => Parent.XMatrixPosition;
    public int YMatrixPosition => Parent.YMatrixPosition;
    public bool IsBoltHeightValid => Parent.IsBoltHeightValid;
    public double BoltHeight => Parent.BoltHeight;

    public bool ExistPackage => PackageCount > 0;
    public int PackageCount => Packages.Count;
    public ReadOnlyObservableCollection<IPackage> Packages { get; }

    public void UpdatePropsAfterSearch()
    {
      NotifyPropertyChanged(nameof(Packages));
    }

    public bool IsMarked
    {
      get => _isMarked;
      protected set
      {
        if (_isMarked == value) return;

        _isMarked = value;
        NotifyPropertyChanged();
      }
    }

    public abstract void SetMarked(string[] markByTextList);

    public event PropertyChangedEventHandler? PropertyChanged;

    protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public override string ToString()
    {
      // For example, a position keyed A1 holding 3 packages prints "A1: 3 packages".
      return $"{Key}: {PackageCount} packages";
    }
  }
}
