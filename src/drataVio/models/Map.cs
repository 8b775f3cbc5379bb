using System;
using System.Collections.Generic;

namespace drataVio.models {
  /// <summary>
  /// The user's map: the transports bringing wares from the outposts, by ware type.
  /// </summary>
  public sealed class Map : ChangeEventSource<Map> {
    public sealed class Transport {
      public string wareType;
      /// <summary>The load still on the transport.</summary>
      public int amount;
      public DateTime dtArrival;

      /// <summary>
      /// Arrived and not yet empty.
      /// </summary>
      public bool IsUnloading() {
        return amount > 0 && App.ServerNow >= dtArrival;
      }
    }

    public override Models.Types type => Models.Types.map;

    public Dictionary<string, Transport> transports;
  }
}
