/*
 * Wraps the non-generic System.Collections.Specialized.OrderedDictionary to give typed access by
 * key or by insertion index, casting stored objects to TValue on the way out. There are two ways
 * to walk it. foreach uses GetEnumerator over the values in insertion order. The class's own
 * IEnumerator members step a shared _position cursor, which must be Reset before it is reused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

public class OrderedDictionary<TKey, TValue> : IEnumerator, IEnumerable<TValue>
{
    private OrderedDictionary _systemOrderedDictionary = new OrderedDictionary();

    private int _position = -1;

    public ICollection Keys
    {
        get
        {
            return _systemOrderedDictionary.Keys;
        }
    }

    public ICollection Values
    {
        get
        {
            return _systemOrderedDictionary.Values;
        }
    }

    public void Add(TKey key, TValue value)
    {
        _systemOrderedDictionary.Add(key, value);
    }

    /// <summary>
    /// A missing key yields null from the underlying dictionary. That casts to null for reference
    /// types but throws for value types.
    /// </summary>
    public TValue Get(TKey key)
    {
        return (TValue)_systemOrderedDictionary[key];
    }

    public TValue Get(int key)
    {
        return (TValue)_systemOrderedDictionary[key];
    }

    public void Set(TKey key, TValue value)
    {
        _systemOrderedDictionary[key] = value;
    }

    public void Set(int key, TValue value)
    {
        _systemOrderedDictionary[key] = value;
    }

    public TValue this[TKey key]
    {
        get
        {
            return Get(key);
        }
        set
        {
            Set(key, value);
        }
    }

    /// <summary>
    /// When TKey is int, overload resolution prefers this non-generic indexer for int arguments, so
    /// an int always means position, not key.
    /// </summary>
    public TValue this[int index]
    {
        get
        {
            return Get(index);
        }
        set
        {
            Set(index, value);
        }
    }

    public object Current
    {
        get
        {
            return this._systemOrderedDictionary[this._position];
        }
    }

    /// <summary>
    /// The cursor advances before the check, so the first MoveNext after Reset lands on index 0.
    /// Current is valid only while the last MoveNext returned true.
    /// </summary>
    public bool MoveNext()
    {
        this._position++;
        return (this._position < _systemOrderedDictionary.Count);
    }

    public void Reset()
    {
        this._position = -1;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this._systemOrderedDictionary.Values.Cast<TValue>().GetEnumerator();
    }

    public IEnumerator<TValue> GetEnumerator()
    {
        return this._systemOrderedDictionary.Values.Cast<TValue>().GetEnumerator();
    }
}
