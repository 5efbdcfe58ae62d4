using FluentValidation;
using Microsoft.Extensions.DependencyInjection;
using Scrutor;

namespace dalrimex.CQRS.Helpers;

public static class StartupHelpers
{
    /// <summary>
    /// Registers every IValidator class in the given types' assemblies as transient, under all of
    /// its interfaces, such as IValidator&lt;T&gt;.
    /// </summary>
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
