/*
 * Contract for objects that receive a notification naming the sending object.
 */
using System;

namespace ELLARIO.Utility.DesignPatterns
{
    public interface IObserver
    {
        void Notify(object sender);
    }
}
