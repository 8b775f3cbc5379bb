/*
 * Chooses the on-screen target that an animated reward flies to or from. TargetByInventory covers
 * items leaving the inventory and TargetByReward covers items being added. Both switch on the
 * reward class and, for some classes, its type, and throw InvalidOperationException for unlisted
 * classes.
 */
using System;
using models.types;

namespace prefabs.ui.overlay.animated
{
    public static class Waypoint
    {
        public static Target TargetByInventory(Reward reward)
        {
            switch (reward.clazz)
            {
                case "avatarItem":
                case "avatarItemChoice":
                    return Target.avatar;
                case "constructionTime":
                    return Target.building;
                case "durationItem":
                    return Target.shop;
                case "other":
                    return Target.rank;
                case "resource":
                    // Enum.Parse matches the type against Target names case-sensitively, so
                    // resource types such as gold or wood map directly; a type with no matching
                    // name throws ArgumentException.
                    return (Target)Enum.Parse(typeof(Target), reward.type);
                case "units":
                    return Target.units;
                default:
                    throw new InvalidOperationException("TargetByInventory - reward = " + reward);
            }
        }

        public static Target TargetByReward(Reward reward)
        {
            // Most classes land on shop; only boosters, decorations, elite rank and coins get
            // their own target.
            switch (reward.clazz)
            {
                case "avatarItemChoice":
                    return Target.shop;
                case "booster":
                    switch(reward.type)
                    {
                        // Only these two defensive boosters go to charter; every other booster
                        // type goes to nomads.
                        case "powerDefensive":
                        case "healthDefensive":
                            return Target.charter;
                        default:
                            return Target.nomads;
                    }
                case "constructionTime":
                    return Target.shop;
                case "decoration":
                    return Target.building;
                case "durationItem":
                    return Target.shop;
                case "other":
                    switch (reward.type)
                    {
                        case "elite":
                            return Target.rank;
                        default:
                            return Target.shop;
                    }
                case "production":
                    return Target.shop;
                case "resource":
                    switch (reward.type)
                    {
                        case "coin":
                            return Target.coin;
                        default:
                            return Target.shop;
                    }
                case "units":
                    return Target.shop;
                default:
                    throw new InvalidOperationException("TargetByReward - reward = " + reward);
            }
        }

        /// <summary>
        /// Member names double as resource type strings for Enum.Parse, so renaming one changes
        /// which resources parse; money, fur, gold, wood and cattle are reached only that way.
        /// </summary>
        public enum Target
        {
            shop,
            rank,
            nomads,
            charter,
            units,
            building,
            coin,
            money,
            fur,
            gold,
            wood,
            cattle,
            avatar
        }
    }
}
