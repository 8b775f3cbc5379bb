/*
 * Wraps the user's reward items and offers static helpers that pick choices from the global
 * models. Construction-time options are the building entries of Models.town.next, soonest dtEnd
 * first. Avatar item choices take the items for the named slot and pass userID plus the slot's
 * hash (its id) to Shuffle. They then keep items that can be awarded and whose sex is none or
 * matches the user's, and return up to three.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using drataVio.core;
using Object = UnityEngine.Object;
using UnityEngine;

namespace drataVio.models.types
{
    public sealed class Inventory
    {
        public const int UNITS_PER_RANK = 20;

        public global::models.types.Reward[] items;

        public static IEnumerable<Town.NextEntry> GetConstructionTimeOptions()
        {
            return Models.town.next.Values.Where(e => e.clazz == Town.NextEntry.Clazz.building).OrderBy(v => v.dtEnd);
        }

        public static IEnumerable<Constants.AvatarItem> GetAvatarItemChoiceOptions(string type)
        {
            Slot slot = Slot.ByName(type);
            var sex = Models.user.GetCurrentSex();
            return Models.con.avatarItems.Values.Where(v => v.slot == slot).Shuffle(Models.user.userID + slot.GetHashCode()).Where(v => v.CanBeAwarded() && (v.sex == AvatarItem.Sex.none || v.sex == sex)).Take(3);
        }

        /// <summary>
        /// Gets the <c>Item</c> that is the unit count container in this inventory.
        /// </summary>
        public global::models.types.Reward GetUnitsItem()
        {
            // Returns null when no units entry has a positive amount.
            return items.FirstOrDefault(item => item.clazz == "units" && item.amount > 0);
        }
    }
}
