/*
 * Abstract record base that makes each derived notification an INotification, with no response
 * type parameter.
 */
using dalrimex.CQRS.Interfaces.Notification;

namespace dalrimex.CQRS.Base.Notification;

public abstract record NotificationBase : INotification;
