using System;

namespace drataVio.core.actions {

    /// <summary>
    /// The start's first request: every model and the constants, and the server's time.
    /// </summary>
    public sealed class GetModels : AbstractAction<GetModels.Result> {

        public GetModels() : base("getModels", HttpMethod.Get) { }

        public sealed class Result : AResult {

            public DateTime serverTime;

        }

    }

}
