/*
 * Each read of Key returns the counter, then increments it.
 */
namespace MiveNo.Basket.ConfiguratorInterface.BasketDetails;

public class AutoIncrementKey
{
  private int _key;

  public AutoIncrementKey(int startIndex)
  {
    _key = startIndex;
  }

  public int Key => _key++;
}
