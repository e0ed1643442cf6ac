/*
 * Holds a list of door property models together with option arrays keyed by string.
 */
namespace MiveNo.Basket.ConfiguratorInterface.PropertyList;

public class DoorPropertyWrapper
{
    public List<DoorProperties> Model{ get; set; } = new List<DoorProperties>();
    public Dictionary<string, ModelOption[]> Options { get; init; } = new();
}
