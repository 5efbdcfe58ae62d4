/*
 * MediatR pipeline step that logs when each request starts and how long it took, using the
 * request's runtime type name. On failure it logs the error with the elapsed time and rethrows.
 * Its generic constraint limits it to requests that implement the command interface.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using dalrimex.CQRS.Interfaces.Command;

namespace dalrimex.CQRS.Middlewares;

public class LoggingBehavior<TCommand, TResponse> : IPipelineBehavior<TCommand, TResponse>
    where TCommand : ICommand<TResponse>
{
    private readonly ILogger<LoggingBehavior<TCommand, TResponse>> _logger;

    public LoggingBehavior(ILogger<LoggingBehavior<TCommand, TResponse>> logger)
    {
        _logger = logger;
    }

    public async Task<TResponse> Handle(
        TCommand request,
        RequestHandlerDelegate<TResponse> next,
        CancellationToken cancellationToken
    )
    {
        var commandType = request.GetType().FullName;

        _logger.LogInformation("Handling {CommandType}.", commandType);

        var stopwatch = Stopwatch.StartNew();

        try
        {
            // next runs any later behaviors and then the handler, so the measured time covers all
            // of them.
            var response = await next(cancellationToken);
            stopwatch.Stop();

            _logger.LogInformation(
                "Handled {CommandType} in {ElapsedTime} ms.",
                commandType,
                stopwatch.ElapsedMilliseconds
            );

            return response;
        }
        catch (Exception ex)
        {
            stopwatch.Stop();

            _logger.LogError(
                ex,
                "Error while handling {CommandType} ({ElapsedTime} ms).",
                commandType,
                stopwatch.ElapsedMilliseconds
            );

            // A bare throw rethrows with the original stack trace, so callers still receive the
            // failure after it is logged.
            throw;
        }
    }
}
