/*
 * Adapts a System.Configuration element collection into a typed IList, so a configuration section
 * can expose its elements as a generic list. New elements come from the parameterless constructor,
 * and each element is keyed by its ElementKey string. Every list operation forwards to the base
 * collection's Base* methods, so the base class keeps both the key lookup and the order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace Atlas.SoftwareConfiguration.DataServer.Shared
{
    public abstract class BaseConfigurationElementCollection<TConfigurationElementType> : ConfigurationElementCollection, IList<TConfigurationElementType> where TConfigurationElementType : ConfigurationElement, IConfigurationElementCollectionElement, new()
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new TConfigurationElementType();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            // This key drives add, remove and lookup in the base class; the cast means an element
            // of another type throws InvalidCastException.
            return ((TConfigurationElementType)element).ElementKey;
        }

        /// <summary>
        /// Walks the base class's non-generic enumerator and casts each item to the element type.
        /// </summary>
        IEnumerator<TConfigurationElementType> IEnumerable<TConfigurationElementType>.GetEnumerator()
        {
            // this enumerator always dispose itself
            foreach (TConfigurationElementType item in this)
            {
                yield return item;
            }
        }

        public void Add(TConfigurationElementType configurationElement)
        {
            // Passing true asks the base class to throw rather than replace when the element is
            // already present.
            BaseAdd(configurationElement, true);
        }

        public void Clear()
        {
            BaseClear();
        }

        public bool Contains(TConfigurationElementType configurationElement)
        {
            // Membership is decided by the index lookup below: any result of 0 or more counts as
            // present.
            return IndexOf(configurationElement) >= 0;
        }

        public void CopyTo(TConfigurationElementType[] array, int arrayIndex)
        {
            base.CopyTo(array, arrayIndex);
        }

        public bool Remove(TConfigurationElementType configurationElement)
        {
            // Removal is by key, not by reference, and the method returns whether an element was
            // removed.
            int count = Count;
            BaseRemove(GetElementKey(configurationElement));
            // Compares counts rather than trusting BaseRemove: with Count 3 and an absent key,
            // Count stays 3 and the method returns false.
            return Count < count;
        }

        bool ICollection<TConfigurationElementType>.IsReadOnly
        {
            // Calls the base class's IsReadOnly() method; the explicit interface property keeps
            // the two names apart.
            get { return this.IsReadOnly(); }
        }

        public int IndexOf(TConfigurationElementType configurationElement)
        {
            return BaseIndexOf(configurationElement);
        }

        public void Insert(int index, TConfigurationElementType configurationElement)
        {
            BaseAdd(index, configurationElement);
        }

        public void RemoveAt(int index)
        {
            BaseRemoveAt(index);
        }

        public TConfigurationElementType this[int index]
        {
            get { return (TConfigurationElementType)BaseGet(index); }
            set
            {
                // Replaces in place: the old element at the index is removed first, and the new
                // one is inserted at the same position, so order is kept.
                if (BaseGet(index) != null)
                {
                    BaseRemoveAt(index);
                }
                BaseAdd(index, value);
            }
        }
    }
}
