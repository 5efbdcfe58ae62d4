/*
 * Registers MediatR handlers and FluentValidation validators found in the assemblies of the given
 * marker types. It also adds logging and validation pipeline behaviors and wraps notification
 * handlers in a logging decorator.
 */
using dalrimex.CQRS.Middlewares;
using FluentValidation;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;

namespace dalrimex.CQRS.Helpers;

public static class StartupHelpers
{
    public static IServiceCollection AddCQRS(this IServiceCollection services, params Type[] types)
    {
        services.AddMediatR(config =>
        {
            config.RegisterServicesFromAssemblies(types.Select(t => t.Assembly).Distinct().ToArray());
            // MediatR runs behaviors in the order they are registered, so logging wraps validation
            // and logs validation exceptions as errors.
            config.AddOpenBehavior(typeof(LoggingBehavior<,>));
            config.AddOpenBehavior(typeof(ValidationBehavior<,>));
        });
        services.AddValidators(types);
        // Scrutor's TryDecorate leaves the services unchanged instead of throwing when no
        // notification handler is registered.
        services.TryDecorate(typeof(INotificationHandler<>), typeof(NotificationHandlerLoggingDecorator<>));
        return services;
    }

    private static IServiceCollection AddValidators(
        this IServiceCollection services,
        params Type[] types
    )
    {
        return services.Scan(scan =>
            scan.FromAssembliesOf(types)
                .AddClasses(classes => classes.AssignableTo<IValidator>())
                .AsImplementedInterfaces()
                .WithTransientLifetime()
        );
    }
}
