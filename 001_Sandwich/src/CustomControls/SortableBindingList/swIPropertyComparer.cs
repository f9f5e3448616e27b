/*
 * Comparer contract that orders two values of type T by an int result.
 */
namespace Sandwich.CustomControls.SortableBindingList
{
    public interface swIPropertyComparer<T>
    {
        int Compare(T xValue, T yValue); 
    }
}
