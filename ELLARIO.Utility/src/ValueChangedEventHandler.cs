namespace ELLARIO.Utility
{
    using System;
    /// <summary>
    /// <see cref="ValueChangedEventArgs{T}"/>
    /// </summary>
    [Serializable()]
    public delegate void ValueChangedEventHandler<T>(object sender, ValueChangedEventArgs<T> e);
}
