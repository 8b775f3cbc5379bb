/*
 * Declares an action, built with the name "getNewsData" and the GET method, whose result holds one
 * news item, an array of user profiles and a reduced group-war record.
 */
using System;
using drataVio.models.profiles;

namespace drataVio.core.actions {

    public sealed class GetNewsData : AbstractAction<GetNewsData.Result> {

        public GetNewsData() : base("getNewsData", HttpMethod.Get) { }

        public sealed class News {
            public string title;
            public string message;
            public DateTime? dt;

            /// <summary>
            /// True only when title, message and dt are all null, so an empty-string title still
            /// counts as content.
            /// </summary>
            public bool IsEmpty() {
                return this.title == null
                    && this.message == null
                    && this.dt == null;
            }
        }

        public sealed class GroupWarStripped {
            public DateTime dtEnd;
            public int duration;
            public string winner;
            public string loser;
        }

        public sealed class Result : AResult {

            public News news;
            public UserProfile[] hofUsers;
            public GroupWarStripped groupWar;

        }

    }

}
