/*
 * Contract for turning item details of type T into a basket description.
 */
namespace MiveNo.Basket.ConfiguratorInterface.BasketOverview
{
    using global::Basket.Overview;

    public interface IOverviewCreator<T>
    {
        BasketItemDescription Create(T itemDetails);
    }
}
