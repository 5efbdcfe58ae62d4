/*
 * Abstract record base that makes each derived command an ICommand<TResponse> with record value
 * equality.
 */
using dalrimex.CQRS.Interfaces.Command;

namespace dalrimex.CQRS.Base.Command;

public abstract record CommandBase<TResponse> : ICommand<TResponse>;
