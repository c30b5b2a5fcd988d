using System.Collections.Generic;

namespace ELLARIO.Fonty
{
    // Docs suggests ObservableCollection<> which sort of matches able stuff, but is still missings Push()/Pop() and in any
    // case their events make binding scenarios complicated.
    //
    // http://msdn.microsoft.com/en-us/library/ms668604.aspx
    public class StackList<T> : List<T>
    {
        /// <summary>
        /// Index 0 is the top, so Push inserts at the front and shifts every other element. Pop and
        /// Peek on an empty list throw.
        /// </summary>
        public void Push(T item)
        {
            Insert(0, item);
        }
        public T Pop()
        {
            T item = this[0];
            this.RemoveAt(0);
            return item;
        }
        public T Peek()
        {
            return this[0];
        }
        /// <summary>
        /// A negative index counts from the end: with Count 3, Peek(-1) returns this[2], the oldest
        /// item.
        /// </summary>
        public T Peek(int index)
        {
            if(index >= 0)
                return this[index];
            return this[this.Count + index];
        }
    }
}
