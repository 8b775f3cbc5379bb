/*
 * Describes what the animated reward overlay shows: a caption, a description and the items that
 * fly to a target on screen. For builds it either from a consumed inventory item, whose positive
 * received rewards fly out of the inventory, or from a single reward that flies into the
 * inventory. Waypoint picks each item's target from the reward's class and type.
 */
using System;
using System.Collections.Generic;
using drataVio.core.actions;
using drataVio.models;
using models.types;
using UnityEngine;

namespace prefabs.ui.overlay.animated
{
    public sealed class Content
    {
        public readonly AnimatedItem[] animatedItems;
        public readonly String caption;
        public readonly String description;

        private Content(String caption, String description, params AnimatedItem[] animatedItems)
        {
            this.caption = caption;
            this.description = description;
            this.animatedItems = animatedItems;
        }

        public static Content For(ConsumeInventoryItem.Result consumed)
        {
            // Capacity covers every received reward even though non-positive amounts are skipped,
            // so the final array can be shorter.
            var animatedItems = new List<AnimatedItem>(consumed.received.Length);
            foreach (var reward in consumed.received)
            {
                if (reward.amount > 0) // Inventory can return values < 0, these are ignored
                    animatedItems.Add(AnimatedItem.FromInventory(reward));
            }

            return new Content(
                Models.i18n.Get("animatedOverview_inventory_caption", "item", consumed.item.GetCaption()),
                consumed.item.GetDescription(),
                animatedItems.ToArray()
            );
        }

        public static Content For(Reward reward)
        {
            return new Content(
                Models.i18n.Get("animatedOverview_reward_caption"),
                GetAddedItemCaption(reward),
                AnimatedItem.ToInventory(reward)
            );
        }

        /// <summary>
        /// Boosters, decorations, coins and elite rank are shown by caption alone; any other reward
        /// gets a second line with the localized nowInInventory text.
        /// </summary>
        private static string GetAddedItemCaption(Reward reward)
        {
            if (reward.clazz == "booster" ||
                reward.clazz == "decoration" ||
                (reward.clazz == "resource" && reward.type == "coin") ||
                (reward.clazz == "other" && reward.type == "elite"))
                return reward.GetCaption();

            return $"{reward.GetCaption()}\n{Models.i18n.Get("nowInInventory")}";
        }

        public sealed class AnimatedItem
        {
            public readonly String clazz;
            public readonly int charges;
            public readonly Sprite sprite;
            public readonly Waypoint.Target target;
            public readonly String type;

            /// <summary>
            /// Takes class, type, amount (as charges) and sprite from the reward; the target comes
            /// from the factory that calls it.
            /// </summary>
            private AnimatedItem(Reward reward, Waypoint.Target target)
            {
                clazz = reward.clazz;
                type = reward.type;
                charges = reward.amount;
                sprite = reward.GetSprite();
                this.target = target;
            }

            /// <summary>
            /// Target for rewards being added; throws InvalidOperationException for classes that
            /// Waypoint does not list.
            /// </summary>
            public static AnimatedItem ToInventory(Reward reward)
            {
                return new AnimatedItem(reward, Waypoint.TargetByReward(reward));
            }

            /// <summary>
            /// Target for items leaving the inventory; a resource reward's type must name a Target
            /// value.
            /// </summary>
            public static AnimatedItem FromInventory(Reward reward)
            {
                return new AnimatedItem(reward, Waypoint.TargetByInventory(reward));
            }
        }
    }
}
