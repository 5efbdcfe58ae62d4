/*
 * Abstract base record for collection queries, setting a default version, a UTC creation time and
 * an empty Sieve model for paging and filtering.
 */
using dalrimex.CQRS.Interfaces.Query;
using Sieve.Models;

namespace dalrimex.CQRS.Base.Query;

public abstract record QueryCollection<TResponse> : IQueryCollection<TResponse>
{
    public string ObjectVersion { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime CreatedAt { get; set; }

    public SieveModel SieveModel { get; set; }

    protected QueryCollection()
    {
        ObjectVersion = "1.0";
        CreatedAt = DateTime.UtcNow;
        // A fresh query starts with a non-null, empty Sieve model instead of null.
        SieveModel = new SieveModel();
    }
}
