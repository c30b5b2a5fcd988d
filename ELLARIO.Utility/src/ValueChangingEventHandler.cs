namespace ELLARIO.Utility
{
    using System;
    /// <summary>
    /// <see cref="ValueChangingEventArgs{T}"/>
    /// </summary>
    [Serializable()]
    public delegate void ValueChangingEventHandler<T>(object sender, ValueChangingEventArgs<T> args);
}
