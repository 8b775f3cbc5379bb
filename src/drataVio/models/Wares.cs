using System.Collections.Generic;
using drataVio.models.types;

namespace drataVio.models
{
    /// <summary>
    ///     Contains <see cref="global::Constants.Ware"/> counts of the user.
    /// </summary>
    public sealed class Wares : ChangeEventSource<Wares>
    {
        /// <summary>
        ///     Key is <see cref="global::Constants.Building.name"/>, value = count of produced ware
        /// </summary>
        public Dictionary<string, int> buildings;

        /// <summary>
        ///     Key is <code>decorationID</code>, value = count of produced ware
        /// </summary>
        public Dictionary<int, int> decorations;

        /// <summary>
        /// Upper limit on the ware count one decoration holds.
        /// </summary>
        public const int DECORATION_MAX_WARES = 1000;

        /// <inheritdoc />
        public override Models.Types type => Models.Types.wares;
    }
}
