/*
 * Sequential or async handler kind, matching the sequence's two register methods.
 */
namespace MiveNo.Basket.ServiceInfrastructure
{
    public enum HandlerType
    {
        Sequential,
        Async,
    }
}
