/*
 * Models for price-widget step sizes. Each PricingWidgetIncrement pairs a value with a type that
 * says how the value is read, and PricingWidgetIncrements is a list of these that raises
 * CollectionModified after changes. The list wraps a private List and forwards each IList member
 * to it, so listeners can refresh after an add, insert, replace, remove or clear.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Sandwich.PortfolioManager.Forms.HelperForms.NumericValueControl;

public class PriceWidgetModels
{
    public class PricingWidgetIncrement
    {
        public PricingWidgetIncrementType PricingWidgetIncrementType { get; set; }

        public decimal PricingWidgetIncrementValue { get; set; }

        /// <summary>
        /// Converts the stored value into a multiplier: a Percentage of 0.5 gives 0.005, while a
        /// Tick value of 0.5 stays 0.5.
        /// </summary>
        public decimal PricingWidgetIncrementValueMultiplier
        {
            get
            {
                switch (PricingWidgetIncrementType)
                {
                    case PricingWidgetIncrementType.Percentage: return PricingWidgetIncrementValue / 100;
                    case PricingWidgetIncrementType.Tick: return PricingWidgetIncrementValue;
                    // An enum value outside the two named cases throws instead of returning a
                    // default.
                    default: throw new System.Exception($"Unknown PricingWidgetIncrementType of type {PricingWidgetIncrementType}");
                }
            }
        }
    }

    public class PricingWidgetIncrements : IList<PricingWidgetIncrement>
    {
        /// <summary>
        /// The only storage; no checks are made, so null or duplicate items are kept as given.
        /// </summary>
        private List<PricingWidgetIncrement> _pricingWidgetIncrements = new List<PricingWidgetIncrement>();

        /// <summary>
        /// Raised with empty EventArgs that carry no detail of what changed, so handlers must read
        /// the whole list again.
        /// </summary>
        public event EventHandler CollectionModified;

        public int Count => _pricingWidgetIncrements.Count;

        public bool IsReadOnly => false;

        public PricingWidgetIncrement this[int index]
        {
            get => _pricingWidgetIncrements[index];
            // Replacing an item by index raises the event even when the same item is stored again.
            set
            {
                _pricingWidgetIncrements[index] = value;
                RaiseCollectionModifiedEvent();
            }
        }

        public int IndexOf(PricingWidgetIncrement item)
        {
            return _pricingWidgetIncrements.IndexOf(item);
        }

        public void Insert(int index, PricingWidgetIncrement item)
        {
            _pricingWidgetIncrements.Insert(index, item);
            RaiseCollectionModifiedEvent();
        }

        public void RemoveAt(int index)
        {
            _pricingWidgetIncrements.RemoveAt(index);
            RaiseCollectionModifiedEvent();
        }

        public void Add(PricingWidgetIncrement item)
        {
            _pricingWidgetIncrements.Add(item);
            RaiseCollectionModifiedEvent();
        }

        /// <summary>
        /// Takes another PricingWidgetIncrements, read through its enumerator, and raises a single
        /// event for the whole batch, even if items is empty.
        /// </summary>
        public void AddRange(PricingWidgetIncrements items)
        {
            _pricingWidgetIncrements.AddRange(items);
            RaiseCollectionModifiedEvent();
        }

        public void Clear()
        {
            _pricingWidgetIncrements.Clear();
            RaiseCollectionModifiedEvent();
        }

        public bool Contains(PricingWidgetIncrement item)
        {
            return _pricingWidgetIncrements.Contains(item);
        }

        public void CopyTo(PricingWidgetIncrement[] array, int arrayIndex)
        {
            _pricingWidgetIncrements.CopyTo(array, arrayIndex);
            RaiseCollectionModifiedEvent();
        }

        public bool Remove(PricingWidgetIncrement item)
        {
            var ret = _pricingWidgetIncrements.Remove(item);
            // Only a successful removal raises the event; removing an item that is not present is
            // silent and returns false.
            if (ret)
            {
                RaiseCollectionModifiedEvent();
            }
            return ret;
        }

        public IEnumerator<PricingWidgetIncrement> GetEnumerator()
        {
            return _pricingWidgetIncrements.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _pricingWidgetIncrements.GetEnumerator();
        }

        /// <summary>
        /// Called after each change so handlers see the updated list; the null-conditional call
        /// does nothing when there are no subscribers.
        /// </summary>
        void RaiseCollectionModifiedEvent()
        {
            CollectionModified?.Invoke(this, new EventArgs());
        }
    }

    public enum PricingWidgetIncrementType
    {
        Percentage,
        Tick
    }
}
