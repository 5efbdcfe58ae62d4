/*
 * MediatR request contract for collection queries, carrying a settable Sieve model.
 */
using MediatR;
using Sieve.Models;

namespace dalrimex.CQRS.Interfaces.Query;

public interface IQueryCollection<out TResponse>
    : IRequest<TResponse>
{
    SieveModel SieveModel { get; set; }
}
