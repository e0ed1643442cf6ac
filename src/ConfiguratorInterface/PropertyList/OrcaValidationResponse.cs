/*
 * Record that validation and conversion return for one door. Every door field is a key/value pair
 * of strings, except Width and Height, whose values are ints. A decimal Price and a nullable
 * Configuration string sit alongside them.
 */
using System.Collections.Generic;

namespace MiveNo.Basket.ConfiguratorInterface.PropertyList;

public record OrcaValidationResponse
{
  public KeyValuePair<string, string> DoorNo { get; set; }

  public KeyValuePair<string, string> Location { get; set; }

  public KeyValuePair<string, string> Component { get; set; }

  public KeyValuePair<string, string> DoorType { get; set; }

  public KeyValuePair<string, string> Leaves { get; set; }

  /// <summary>
  /// Width and Height are the only pairs with an integer value, so converters must supply whole
  /// numbers for them.
  /// </summary>
  public KeyValuePair<string, int> Width { get; set; }

  public KeyValuePair<string, int> Height { get; set; }

  public KeyValuePair<string, string> FrameType { get; set; }

  public KeyValuePair<string, string> WallType { get; set; }

  public KeyValuePair<string, string> Mounting { get; set; }

  public KeyValuePair<string, string> Backfill { get; set; }

  public KeyValuePair<string, string> Closer { get; set; }

  public KeyValuePair<string, string> Handle { get; set; }

  public decimal Price { get; set; }

  public string? Configuration { get; set; }
}
