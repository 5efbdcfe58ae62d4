/*
 * Base record for collection queries; each instance starts with its own empty Sieve model for
 * filtering, sorting and paging.
 */
using dalrimex.CQRS.Interfaces.Query;
using MediatR;
using Sieve.Models;

namespace dalrimex.CQRS.Base.Query;

public abstract record QueryCollectionBase<TResponse>
    : IQueryCollection<TResponse>
{
    public SieveModel SieveModel { get; set; }
    protected QueryCollectionBase()
    {
        SieveModel = new SieveModel();
    }
}
