/*
 * Builds a container with single-line console logging and the library's registrations for this
 * assembly, then sends each request kind through one mediator and prints the results. The handlers
 * below are stubs that return or print fixed text, so the output shows routing, the validation
 * rejection and the notification fan-out, not real user data.
 */
using dalrimex.CQRS.Base.Command;
using dalrimex.CQRS.Base.Notification;
using dalrimex.CQRS.Base.Query;
using dalrimex.CQRS.Extensions.Command;
using dalrimex.CQRS.Helpers;
using FluentValidation;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Sieve.Models;

var provider = new ServiceCollection()
    .AddLogging(logging => logging.AddSimpleConsole(o => o.SingleLine = true))
    .AddCQRS(typeof(Program))
    .BuildServiceProvider();
var mediator = provider.GetRequiredService<IMediator>();

Console.WriteLine($"Created: {await mediator.Send(new CreateUser("Ada"))}");
try
{
    // An empty name fails CreateUserValidator's NotEmpty rule, so the catch below expects a
    // ValidationException instead of a handler result.
    await mediator.Send(new CreateUser(""));
}
catch (ValidationException ex)
{
    // Each failed rule adds one error, and their messages are joined with "; ".
    Console.WriteLine($"Rejected: {string.Join("; ", ex.Errors.Select(e => e.ErrorMessage))}");
}
Console.WriteLine($"User count: {await mediator.Send(new CountUsers())}");
var page = new ListUsers { SieveModel = new SieveModel { Filters = "Name@=A", Page = 1, PageSize = 10 } };
Console.WriteLine($"Listed: {await mediator.Send(page)}");
// Publish reaches both handlers declared for UserCreated, WelcomeMailer and AuditTrail.
await mediator.Publish(new UserCreated("Ada"));
Console.WriteLine($"Empty command: {new CreateUser(null).IsEmpty()}, filled command: {new CreateUser("Ada").IsEmpty()}");
provider.Dispose();

public record CreateUser(string? Name) : CommandBase<string>;
public class CreateUserValidator : AbstractValidator<CreateUser>
{
    public CreateUserValidator() => RuleFor(c => c.Name).NotEmpty();
}
public class CreateUserHandler : IRequestHandler<CreateUser, string>
{
    public Task<string> Handle(CreateUser command, CancellationToken token) => Task.FromResult($"user {command.Name}");
}

public record CountUsers : QueryBase<int>;
public class CountUsersHandler : IRequestHandler<CountUsers, int>
{
    /// <summary>
    /// Returns a fixed 1 because no users are stored anywhere, so this is not a count of earlier
    /// commands.
    /// </summary>
    public Task<int> Handle(CountUsers query, CancellationToken token) => Task.FromResult(1);
}

public record ListUsers : QueryCollection<string>;
public class ListUsersHandler : IRequestHandler<ListUsers, string>
{
    public Task<string> Handle(ListUsers query, CancellationToken token) => Task.FromResult(
        $"filters '{query.SieveModel.Filters}', page {query.SieveModel.Page} of size {query.SieveModel.PageSize}");
}

public record UserCreated(string Name) : NotificationBase;
public class WelcomeMailer : INotificationHandler<UserCreated>
{
    public Task Handle(UserCreated e, CancellationToken token)
    {
        Console.WriteLine($"Welcome mail to {e.Name}");
        return Task.CompletedTask;
    }
}
public class AuditTrail : INotificationHandler<UserCreated>
{
    public Task Handle(UserCreated e, CancellationToken token)
    {
        Console.WriteLine($"Audit: {e.Name} created");
        return Task.CompletedTask;
    }
}
