/*
 * Contract for subjects raising NotifyEvent, whose handlers receive the raising ISubject.
 */
namespace ELLARIO.Utility.DesignPatterns
{
    public interface ISubject
    {
        event NotificationHandler NotifyEvent;

        public delegate void NotificationHandler(ISubject sender);
    }
}
