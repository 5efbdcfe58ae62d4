/*
 * Extends MediatR's INotification, so Publish still dispatches these events to their handlers.
 */
namespace dalrimex.CQRS.Interfaces.Notification;

public interface INotification
    : MediatR.INotification
{
}
