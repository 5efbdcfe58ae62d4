/*
 * Sends requests through a mediator built from this assembly's registrations and checks both the
 * results and the side effects. Two shared lists record those effects: the logger provider appends
 * every formatted log message to _logs, and handlers append to _calls, which is registered as a
 * singleton. The tests cover command logging, validation stopping a command before its handler
 * runs, queries that write no logs, passing a SieveModel through a query, notifications reaching
 * several handlers, and the IsEmpty rules.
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
using Xunit;

namespace dalrimex.CQRS.Tests;

public class CqrsTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so both lists start empty in every test.
    /// </summary>
    private readonly List<string> _logs = new();
    private readonly List<string> _calls = new();
    private readonly IMediator _mediator;

    public CqrsTests()
    {
        var services = new ServiceCollection()
            .AddLogging(logging => logging.AddProvider(new ListLoggerProvider(_logs)))
            .AddSingleton(_calls);
        _mediator = services.AddCQRS(typeof(CqrsTests)).BuildServiceProvider().GetRequiredService<IMediator>();
    }

    [Fact]
    public async Task Command_ReturnsHandlerResult_AndIsLogged()
    {
        Assert.Equal("made Ada", await _mediator.Send(new MakeUser("Ada")));

        var type = typeof(MakeUser).FullName;
        // With a fresh log, index 0 must be the start entry written for the command.
        Assert.Equal($"Handling {type}.", _logs[0]);
        // Elapsed time varies, so only the text around the number is checked.
        Assert.StartsWith($"Handled {type} in ", _logs[1]);
        Assert.EndsWith(" ms.", _logs[1]);
    }

    [Fact]
    public async Task RejectedCommand_ThrowsBeforeHandler_AndLogsError()
    {
        await Assert.ThrowsAsync<ValidationException>(() => _mediator.Send(new MakeUser("")));

        // An empty _calls list shows that validation threw before MakeUserHandler added the name.
        Assert.Empty(_calls);
        Assert.StartsWith($"Error while handling {typeof(MakeUser).FullName}", _logs.Last());
    }

    [Fact]
    public async Task Query_ReturnsHandlerResult_WithoutCommandLogging()
    {
        Assert.Equal(42, await _mediator.Send(new Answer()));

        Assert.Empty(_logs);
    }

    [Fact]
    public async Task CollectionQuery_GetsCallersSieveModel_OrAnEmptyOne()
    {
        var model = new SieveModel { Filters = "Name@=A", Sorts = "-Name", Page = 2, PageSize = 5 };

        // Assert.Same checks reference identity, so the handler must receive the caller's own
        // model object.
        Assert.Same(model, await _mediator.Send(new Users { SieveModel = model }));
        Assert.NotNull(await _mediator.Send(new Users()));
    }

    [Fact]
    public async Task Event_ReachesEachHandler_EachLogged_AndFailuresPropagate()
    {
        await _mediator.Publish(new UserMade("Ada"));

        // Sorting the calls makes the check independent of the order in which handlers run, which
        // gives "audit Ada" before "mail Ada".
        Assert.Equal(new[] { "audit Ada", "mail Ada" }, _calls.Order());
        // Both handlers are logged separately, so each message is expected twice.
        Assert.Equal(2, _logs.Count(l => l == $"Handling domain event {typeof(UserMade).FullName}."));
        Assert.Equal(2, _logs.Count(l => l.StartsWith($"Handled {typeof(UserMade).FullName} in ")));

        _logs.Clear();
        await Assert.ThrowsAsync<InvalidOperationException>(() => _mediator.Publish(new Broken()));
        // Only the start entry should appear, because BrokenHandler throws before any "Handled"
        // message.
        Assert.Equal(new[] { $"Handling domain event {typeof(Broken).FullName}." }, _logs);
    }

    [Fact]
    public void IsEmpty_CountsOnlyUnsetStringsAndNullables()
    {
        // Null and empty strings and a null nullable count as unset, while the non-nullable Size
        // of 7 is ignored, so the result is true.
        Assert.True(new Fields(null, "", null, 7).IsEmpty());
        Assert.False(new Fields(null, "x", null, 0).IsEmpty());
        Assert.False(new Fields(null, null, 3, 0).IsEmpty());
        // Naming Text excludes it from the check, which leaves only the unset Note and Count.
        Assert.True(new Fields(null, "x", null, 0).IsEmpty(nameof(Fields.Text)));
    }
}

public record MakeUser(string Name) : CommandBase<string>;

public class MakeUserValidator : AbstractValidator<MakeUser>
{
    public MakeUserValidator() => RuleFor(c => c.Name).NotEmpty();
}

public class MakeUserHandler(List<string> calls) : IRequestHandler<MakeUser, string>
{
    public Task<string> Handle(MakeUser command, CancellationToken token)
    {
        calls.Add(command.Name);
        return Task.FromResult($"made {command.Name}");
    }
}

public record Answer : QueryBase<int>;

public class AnswerHandler : IRequestHandler<Answer, int>
{
    public Task<int> Handle(Answer query, CancellationToken token) => Task.FromResult(42);
}

public record Users : QueryCollectionBase<SieveModel>;

public class UsersHandler : IRequestHandler<Users, SieveModel>
{
    public Task<SieveModel> Handle(Users query, CancellationToken token) => Task.FromResult(query.SieveModel);
}

public record UserMade(string Name) : NotificationBase;

public class MailHandler(List<string> calls) : INotificationHandler<UserMade>
{
    public Task Handle(UserMade e, CancellationToken token)
    {
        calls.Add($"mail {e.Name}");
        return Task.CompletedTask;
    }
}

public class AuditHandler(List<string> calls) : INotificationHandler<UserMade>
{
    public Task Handle(UserMade e, CancellationToken token)
    {
        calls.Add($"audit {e.Name}");
        return Task.CompletedTask;
    }
}

public record Broken : NotificationBase;

public class BrokenHandler : INotificationHandler<Broken>
{
    public Task Handle(Broken e, CancellationToken token) => throw new InvalidOperationException();
}

public record Fields(string? Note, string? Text, int? Count, int Size) : CommandBase<bool>;

/// <summary>
/// One object serves as both provider and logger for every category, and IsEnabled accepts every
/// level, so each message is captured in its formatted text.
/// </summary>
public class ListLoggerProvider(List<string> logs) : ILoggerProvider, ILogger
{
    public ILogger CreateLogger(string categoryName) => this;

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;

    public bool IsEnabled(LogLevel logLevel) => true;

    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception,
        Func<TState, Exception?, string> formatter) => logs.Add(formatter(state, exception));

    public void Dispose()
    {
    }
}
