namespace MITEVEX.Engine.Components.Orderbooks;

/// <summary>
/// Keeps the given list's order. Insert assumes it is already sorted by the same comparer.
/// </summary>
public class SortedLinkedList<T>(List<T> list) : LinkedList<T>(list)
{
    public SortedLinkedList() : this(new List<T>())
    {
    }

    public void Insert(T value, IComparer<T> comparer)
    {
        if (First == null)
        {
            AddFirst(value);
            return;
        }

        // If the value is less than the first, insert at the beginning.
        if (comparer.Compare(First.Value, value) >= 0)
        {
            AddFirst(value);
            return;
        }

        // If the value is greater than the last, insert at the end.
        if (Last != null && comparer.Compare(Last.Value, value) < 0)
        {
            AddLast(value);
            return;
        }

        var current = First;

        // Stops at Last at the latest, since Last compares >= value here.
        while (current != null && comparer.Compare(current.Value, value) < 0)
        {
            if (current.Next != null) current  = current.Next;
        }

        // current now points to the node before which the new value should be inserted.
        if (current != null) AddBefore(current, value);
    }
}
