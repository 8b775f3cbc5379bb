/*
 * Three sex values; an unassigned Sex field defaults to male.
 */
using UnityEngine;

namespace drataVio.models.types.AvatarItem {
    public enum Sex {
        male,
        female,
        none
    }
}
