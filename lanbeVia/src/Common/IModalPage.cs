/*
 * Exposes the result value of a modal page, typed by TResult.
 */
namespace lanbeVia.Common
{
    public interface IModalPage<TResult>
    {
        TResult Result { get; }
    }
}
