using System.Collections.Generic;

namespace MITEVEX.Engine.Components.Orderbooks
{
    /// <summary>
    /// A LinkedList&lt;T&gt; that Insert keeps in the order of the given comparer, holding at most
    /// Size items.
    /// </summary>
    public class FixedSizeSortedLinkedList<T>: LinkedList<T>
    {
        public int Size { get; private set; } = 0;

        /// <summary>
        /// The list is copied as given, neither sorted nor cut to Size, so the caller passes it
        /// already sorted and trimmed.
        /// </summary>
        public FixedSizeSortedLinkedList(List<T> list, int size) : base(list)
        {
            Size = size;
        }

        public FixedSizeSortedLinkedList(int size)
        {
            Size = size;
        }

        /// <summary>
        /// Adds an item to the list in sorted order, keeping at most Size items
        /// </summary>
        /// <param name="value">item to be added</param>
        public void Insert(T value, IComparer<T> comparer)
        {

            if (this.First == null)
            {
                // Add the element to list if the list is empty
                this.AddFirst(value);
            }
            else if (comparer.Compare(this.First.Value, value)>=0)
            {
                //add the element at the first position 
                // if the list has elements and the element is lower or equal to the value of the first position
                this.AddFirst(value);
            }
            else if (this.Last != null && comparer.Compare(this.Last.Value, value) < 0)
            {
                //add the element at the end of the list if there is at least 1  element and the element is hihger to the value of the last position
                this.AddLast(value);
            }
            else
            {
                // Stops at the first node not ordered before value and inserts in front of it, so
                // an equal item goes before existing ones.
                var node = this.First;
                while (node != null && (comparer.Compare(node.Value, value) < 0))
                {
                    if (node.Next != null)
                    {
                        node = node.Next;
                    }
                }
                if (node != null)
                {
                    this.AddBefore(node, value);
                }
            }

            // Remove the last element if its size
            // is greater that the specified fixed size
            if (this.Count > Size)
            {
                // Drops the item last in comparer order, which can be the new one: Size 3 holding
                // 1, 2, 3 ascending drops an inserted 4.
                this.RemoveLast();
            }
        }
    }
}
