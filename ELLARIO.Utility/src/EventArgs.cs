/*
 * Generic event-argument classes. One carries a payload. One carries a payload plus a Result slot
 * for a handler to fill. One carries an old and a new value, and its subclass adds a Cancel flag a
 * handler can set.
 */
using System;

namespace ELLARIO.Utility;

public class EventArgs<T> : EventArgs
{
    public T Data { get; set; }

    public EventArgs(T data)
    {
        Data = data;
    }
}

public class EventArgsResult<TArg, TResult> : EventArgs
{
    public TArg Data { get; set; }
    public TResult Result { get; set; }

    public EventArgsResult(TArg data)
    {
        Data = data;
    }
}

public class ValueChangedEventArgs<T> : EventArgs
{
    private T _oldData;
    private T _newData;

    public T OldData => _oldData;
    public T NewData => _newData;

    public ValueChangedEventArgs(T oldData, T newData)
    {
        _oldData = oldData;
        _newData = newData;
    }
}

public class ValueChangingEventArgs<T> : ValueChangedEventArgs<T>
{
    private bool m_Cancel;

    /// <summary>
    /// This is only a stored flag, and nothing in this class acts on it.
    /// </summary>
    public bool Cancel
    {
        get => m_Cancel;
        set => m_Cancel = value;
    }

    public ValueChangingEventArgs(T oldData, T newData) :
        base(oldData, newData)
    {
    }
}
