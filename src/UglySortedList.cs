/*!
	\file UglySortedList.cs
	\brief Contains a list where the values are in order
*/
using System;
using System.Collections;

/// <summary>
/// An alphabetical comparer for the UglySortedList
/// </summary>
[Serializable]
public class AlphabeticalComparer : IComparer
{
    #region IComparer Members

    /// <summary>
    /// Compares the ToString forms with the sign negated. A null argument throws.
    /// </summary>
    public int Compare(object O1, object O2)
    {
        string Key1 = O1.ToString();
        string Key2 = O2.ToString();
        return -String.Compare(Key1, Key2);
    }

    #endregion
}


/// <summary>
/// An Ugly sorted list
/// </summary>
[Serializable]
public class UglySortedList
{
    /// <summary>
    /// Parallel lists: index i in _Keys belongs to index i in _Values.
    /// </summary>
    private ArrayList _Keys = new ArrayList();
    private ArrayList _Values = new ArrayList();
  	private static IComparer Default = new AlphabeticalComparer();

    /// <summary>
    /// Values
    /// </summary>
    public IList Values
    {
        get
        {
            return this._Values;
        }
    }
    /// <summary>
    /// Counts the number of elements
    /// </summary>
    public int Count
    {
        get
        {
            return this._Values.Count;
        }
    }

    #region Internal Methods

    internal int IndexOfValue(object value)
    {
        for (int i = 0; (i < this._Values.Count); i = (i + 1))
        {
            object element = this._Values[i];
            // Linear search by Equals, not by the comparer.
            if (UglySortedList.Equals(value, element))
            {
                return i;
            }
        }
        return -1;
    }

    internal int IndexOfKey(object key)
    {
        for (int i = 0; (i < this._Keys.Count); i = (i + 1))
        {
            object element = this._Keys[i];
            if (UglySortedList.Equals(key, element))
            {
                return i;
            }
        }
        return -1;
    }
    #endregion

    #region Indexers
    /// <summary>
    /// Accesses an object in this list.
    /// </summary>
    /// <param name="key">The object</param>
    /// <returns></returns>
    public object this[object key]
    {
        get
        {
            // A linear lookup by Equals. A missing key gives index -1, and the ArrayList then
            // throws.
            return this._Values[this.IndexOfKey(key)];
        }
    }
    #endregion

    /// <summary>
    /// Checks if a key exists in this list
    /// </summary>
    /// <param name="key">The object</param>
    /// <returns></returns>
    public bool ContainsKey(object key)
    {
        return (!(this.IndexOfKey(key) == -1));
    }
    /// <summary>
    /// Adds a key- value binding
    /// </summary>
    /// <param name="key">The object</param>
    /// <param name="value">The desired value</param>
    public void Add(object key, object value)
    {
        // With the negated comparer, the loop stops at the first key that sorts after the new one,
        // which keeps the keys ascending. For example, adding "b" to "a","c" inserts it at index
        // 1.
        int i = 0;

        for (; i < _Keys.Count; i++)
        {
	        int result = Default.Compare(key, _Keys[i]);			

            // Keys whose ToString forms compare equal are rejected, even when the objects differ.
            if (result == 0)
                throw new InvalidOperationException("Unsupported duplicate keys");
            else if (result > 0)
                break;
        }
        _Keys.Insert(i, key);
        _Values.Insert(i, value);
    }

    /// <summary>
    /// An override for the comparison of objects
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool Equals(object o1, object o2)
    {
        if ((o1 == null))
        {
            return (o2 == null);
        }
        return o1.Equals(o2);
    }
}
