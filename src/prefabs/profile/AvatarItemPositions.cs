/*
 * Fixed anchored UI positions for each avatar layer, with one set for the male layout and one for
 * the female layout. The private constructor limits instances to the static fields below, so
 * callers compare them by reference.
 */
using UnityEngine;

namespace prefabs.profile {
    public class AvatarItemPositions {
        public Vector2 horse;
        public Vector2 avatar;
        public Vector2 clothes;
        public Vector2 head;
        public Vector2 beard;
        public Vector2 badge;
        public Vector2 stars;

        private AvatarItemPositions() {
        }
        
        public static readonly AvatarItemPositions male = new AvatarItemPositions {
            horse = new Vector2(342f, -83f),
            avatar = new Vector2(20, -86f),
            clothes = new Vector2(32f, -185f),
            head = new Vector2(107, -43),
            beard = new Vector2(161f, -120f),
            badge = new Vector2(244f, -255f),
        };
        
        public static readonly AvatarItemPositions female = new AvatarItemPositions {
            horse = new Vector2(342f, -83f),
            avatar = new Vector2(30, -86f),
            clothes = new Vector2(42f, -190f),
            head = new Vector2(117, -43),
            beard = new Vector2(171f, -120f),
            badge = new Vector2(244f, -255f),
        };

        /// <summary>
        /// These are aliases, not copies: logoMale is the same object as male, so a reference
        /// comparison treats them as equal.
        /// </summary>
        public static readonly AvatarItemPositions logoMale = male;
        public static readonly AvatarItemPositions logoFemale = female;
        /// <summary>
        /// All positions are zero here. This instance serves as a "nothing applied yet" marker that
        /// no preset equals by reference.
        /// </summary>
        public static readonly AvatarItemPositions empty = new AvatarItemPositions();
    }
}
