/*
 * Abstract record base that makes each derived query an IQuery<TResponse> with record value
 * equality.
 */
using dalrimex.CQRS.Interfaces.Query;

namespace dalrimex.CQRS.Base.Query;

public abstract record QueryBase<TResponse> : IQuery<TResponse>;
