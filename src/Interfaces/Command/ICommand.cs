/*
 * Marks a command as a MediatR IRequest, so Send dispatches it to its handler.
 */
using MediatR;

namespace dalrimex.CQRS.Interfaces.Command;

public interface ICommand<out TResponse>
    : IRequest<TResponse>
{
}
