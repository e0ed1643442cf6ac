/*
 * Response carrying two sequences of rows, each row pairing a column index with an optional value.
 */
using System.Collections.Generic;

namespace MiveNo.Basket.ConfiguratorInterface.DoorList;

public class DoorListResponse
{
  public IEnumerable<DoorListRow> Main { get; set; }
  public IEnumerable<DoorListRow> Dta { get; set; }
}

public class DoorListRow
{
  public int Column { get; set; }

  public string? Value { get; set; }
}
