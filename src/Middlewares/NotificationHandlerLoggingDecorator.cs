/*
 * Wraps each registered notification handler to log when it starts and how long it took. It has no
 * catch block, so when the inner handler throws, the exception propagates and no completion line
 * is logged.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics;

namespace dalrimex.CQRS.Middlewares;

public class NotificationHandlerLoggingDecorator<TNotification> : INotificationHandler<TNotification>
    where TNotification : INotification
{
    private readonly INotificationHandler<TNotification> _inner;

    private readonly ILogger<NotificationHandlerLoggingDecorator<TNotification>> _logger;

    public NotificationHandlerLoggingDecorator(
        INotificationHandler<TNotification> inner,
        ILogger<NotificationHandlerLoggingDecorator<TNotification>> logger
    )
    {
        _inner = inner;
        _logger = logger;
    }

    public async Task Handle(TNotification notification, CancellationToken cancellationToken)
    {
        // The runtime type is used, so a derived notification logs its own name rather than
        // TNotification's.
        var notificationType = notification.GetType().FullName;

        _logger.LogInformation("Handling domain event {DomainEventType}.", notificationType);

        var stopwatch = Stopwatch.StartNew();

        await _inner.Handle(notification, cancellationToken);
        stopwatch.Stop();

        _logger.LogInformation(
            "Handled {CommandType} in {ElapsedTime} ms.",
            notificationType,
            stopwatch.ElapsedMilliseconds
        );
    }
}
