// Stand-in for the Sieve package, which is not served here: only the input that callers set.
namespace Sieve.Models;

public class SieveModel
{
    public string? Filters { get; set; }

    public string? Sorts { get; set; }

    public int? Page { get; set; }

    public int? PageSize { get; set; }
}
