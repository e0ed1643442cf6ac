/*
 * Purchase and sales prices of an option; either may be absent.
 */
namespace MiveNo.Data;

public interface IBasePrice
{
    decimal? PurchasePrice { get; }

    decimal? SalesPrice { get; }
}
