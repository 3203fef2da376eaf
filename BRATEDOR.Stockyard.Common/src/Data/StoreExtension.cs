namespace BRATEDOR.Stockyard.Common.Data
{
  /// <summary>
  /// Texts built from a store that may be null.
  /// </summary>
  public static class StoreExtension
  {
    /// <summary>
    /// Caption of the entry that stands for every position of the store, for example
    /// "All positions of Hall 1". Without a store the text is empty.
    /// </summary>
    public static string GetAllStorePositionsText(this IStore store)
    {
      if (store == null) return string.Empty;

      return $"All positions of {store.Description ?? store.Key}";
    }
  }
}
