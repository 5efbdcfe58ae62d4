/*
 * Runs every validator registered for a command before passing it on, so the handler is reached
 * only when all of them pass.
 */
using FluentValidation;
using MediatR;
using dalrimex.CQRS.Interfaces.Command;

namespace dalrimex.CQRS.Middlewares;

public class ValidationBehavior<TCommand, TResponse> : IPipelineBehavior<TCommand, TResponse>
    where TCommand : ICommand<TResponse>
{
    private readonly IEnumerable<IValidator<TCommand>> _validators;

    public ValidationBehavior(IEnumerable<IValidator<TCommand>> validators)
    {
        _validators = validators;
    }

    public async Task<TResponse> Handle(
        TCommand request,
        RequestHandlerDelegate<TResponse> next,
        CancellationToken cancellationToken
    )
    {
        if (_validators.Any())
        {
            // The validators run concurrently. If any throws, awaiting Task.WhenAll rethrows the
            // first exception and next is never called.
            await Task.WhenAll(_validators.Select(v => v.ValidateAndThrowAsync(request, cancellationToken)));
        }

        return await next(cancellationToken);
    }
}
