/*
 * Marks a query as a MediatR IRequest returning TResponse.
 */
using MediatR;

namespace dalrimex.CQRS.Interfaces.Query;

public interface IQuery<out TResponse>
    : IRequest<TResponse>
{
}
