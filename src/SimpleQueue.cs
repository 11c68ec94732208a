/*!
\file SimpleQueue.cs
\brief Contains a simple queue class.

This class has been added because the .NET version used is overloaded for the Queue class.
This queue class has the basic operations required for a queue(Enqueue, Dequeue, Clear, Count)
Attention this class is NOT ThreadSafe.
*/

using System;
using System.Collections;

/// <summary>
/// Simple queue
/// </summary>
[Serializable]
public class SimpleQueue
{
    /// <summary>
    /// Element 0 is the front of the queue, and Enqueue appends at the end.
    /// </summary>
    private ArrayList _Values;

    /// <summary>
    /// Constructor
    /// </summary>
    public SimpleQueue()
    {
        this._Values = new ArrayList();
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="Other"></param>
    public SimpleQueue(SimpleQueue Other)
    {
        // Copies the list only. The queued objects themselves are shared with Other.
        this._Values = new ArrayList(Other._Values);
    }
    /// <summary>
    /// Clears the queue
    /// </summary>
    public void Clear()
    {
        this._Values.Clear();
    }


    /// <summary>
    /// Dequeues the first object.
    /// </summary>
    /// <returns>the object</returns>
    public object Dequeue()
    {
        // Throws when the queue is empty. RemoveAt(0) shifts every remaining item, so each Dequeue
        // costs time in proportion to Count.
        object _Ret = this._Values[0];
        this._Values.RemoveAt(0);
        return _Ret;
    }

    /// <summary>
    /// Enqueues the given object
    /// </summary>
    /// <param name="A">The object</param>
    public void Enqueue(object A)
    {
        this._Values.Add(A);
    }

    /// <summary>
    /// Retrieves if the queue contains an object
    /// </summary>
    /// <param name="v">The object</param>
    /// <returns></returns>
    public bool Contains(object v)
    {
        return (!(this.IndexOfValue(v) == -1));
    }


    /// <summary>
    /// Values
    /// </summary>
    public IList Values
    {
        get
        {
            // Returns the live list, so changes made through it alter the queue.
            return this._Values;
        }
    }
    /// <summary>
    /// Count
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
            // Matches with the static Equals below, so null matches only null.
            if (SimpleQueue.Equals(value, element))
            {
                return i;
            }
        }
        return -1;
    }
    #endregion

    #region Indexers
    /// <summary>
    /// Accesses an object by index(non-persistent)
    /// </summary>
    /// <param name="Index">The index</param>
    /// <returns>The object.</returns>
    public object this[int Index]
    {
        get
        {
            return this._Values[Index];
        }
    }
    #endregion
    /// <summary>
    /// Converts the queue to an array, retains persistance.
    /// </summary>
    /// <returns></returns>
    public object[] ToArray()
    {
        // A front-first snapshot that later queue changes do not affect.
        object[] Ret = new object[this._Values.Count];
        for (int i = 0; (i < this._Values.Count); i = (i + 1))
        {
            Ret[i] = this._Values[i];
        }
        return Ret;
    }

    /// <summary>
    /// An override for the comparison of objects
    /// </summary>
    /// <param name="o1"></param>
    /// <param name="o2"></param>
    /// <returns></returns>
    public static bool Equals(object o1, object o2)
    {
        // Two nulls are equal, and a null never equals a non-null.
        if ((o1 == null))
        {
            return (o2 == null);
        }
        return o1.Equals(o2);
    }
}
