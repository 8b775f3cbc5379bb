/*
 * Static table of battle guide chapters and the lookup that BattleGuide uses to pick one. A
 * Chapter carries a class ("unit" or "building"), the type it is looked up by and an ordered array
 * of steps. A Step is either a 3D duel between a Unit and an enemy Unit with no screen, or a named
 * info screen with no units; both carry a localization key for the text. A Unit gives a type, how
 * many instances to spawn and how many of them die.
 */
using System;
using System.Linq;

namespace prefabs.battleGuide
{
    public static class BattleGuideScenario
    {
        /// <summary>
        /// Names here have to match names elsewhere: unit types equal lowercased prefab names and
        /// ResourceHolder keys, screen names equal GameObject names in BattleGuideScreens, and text
        /// values are i18n keys. Each unit chapter opens with a 3D step, while the building chapter
        /// has only screens.
        /// </summary>
        static readonly Chapter[] chapters =
        {
            new Chapter(
                "unit",
                "trooper",
                new[]
                {
                    new Chapter.Step(
                        new Unit("trooper", 1, 1),
                        new Unit("trooper", 1, 1),
                        "battleGuide.trooper.text1"
                    ),
                    new Chapter.Step(
                        new Unit("trooper", 5, 1),
                        new Unit("trooper", 1, 1),
                        "battleGuide.trooper.text2"
                    ),
                    new Chapter.Step("trooper3", "battleGuide.trooper.text3")
                }
            ),
            new Chapter(
                "unit",
                "engineer",
                new[]
                {
                    new Chapter.Step(
                        new Unit("engineer", 1, 0),
                        new Unit("trooper", 5, 5),
                        "battleGuide.engineer.text1"
                    ),
                    new Chapter.Step(
                        new Unit("engineer", 1, 1),
                        new Unit("trooper", 5, 1),
                        "battleGuide.engineer.text2"
                    ),
                    new Chapter.Step("engineer3", "battleGuide.engineer.text3")
                }
            ),
            new Chapter(
                "unit",
                "support",
                new[]
                {
                    new Chapter.Step(
                        new Unit("support", 1, 0),
                        new Unit("engineer", 5, 5),
                        "battleGuide.support.text1"
                    ),
                    new Chapter.Step(
                        new Unit("support", 1, 0),
                        new Unit("trooper", 2, 2),
                        "battleGuide.support.text2"
                    ),
                    new Chapter.Step("support3", "battleGuide.support.text3")
                }
            ),
            new Chapter(
                "unit",
                "assault",
                new[]
                {
                    new Chapter.Step(
                        new Unit("assault", 1, 0),
                        new Unit("support", 5, 5),
                        "battleGuide.assault.text1"
                    ),
                    new Chapter.Step("assault2", "battleGuide.assault.text2"),
                    new Chapter.Step("assault3", "battleGuide.assault.text3")
                }
            ),
            new Chapter(
                "unit",
                "recon",
                new[]
                {
                    new Chapter.Step(
                        new Unit("recon", 1, 0),
                        new Unit("assault", 5, 5),
                        "battleGuide.recon.text1"
                    ),
                    new Chapter.Step("recon2", "battleGuide.recon.text2"),
                    new Chapter.Step("booster", "battleGuide.boosterText")
                }
            ),
            new Chapter(
                "unit",
                "specops",
                new[]
                {
                    new Chapter.Step(
                        new Unit("specops", 1, 0),
                        new Unit("recon", 5, 5),
                        "battleGuide.specops.text1"
                    ),
                    new Chapter.Step("specops2", "battleGuide.specops.text2"),
                    new Chapter.Step("skins", "battleGuide.skinsText")
                }
            ),
            new Chapter(
                "building",
                "shootingrange",
                new[]
                {
                    new Chapter.Step("shootingrange1", "battleGuide.shootingrange.text1"),
                    new Chapter.Step("shootingrange2", "battleGuide.shootingrange.text2"),
                    new Chapter.Step("shootingrange3", "battleGuide.shootingrange.text3"),
                    new Chapter.Step("booster", "battleGuide.boosterText"),
                    new Chapter.Step("skins", "battleGuide.skinsText")
                }
            )
        };

        /// <summary>
        /// Returns the first chapter with this type and throws InvalidOperationException when none
        /// matches, including for null. Chapter is a struct, so the caller gets a copy, but its
        /// steps array is the same instance.
        /// </summary>
        public static Chapter FindChapter(String type)
        {
            return chapters.First(e => e.type == type);
        }

        public struct Chapter
        {
            public readonly String clazz;
            public readonly String type;
            /// <summary>
            /// Array order is the page order; BattleGuide indexes it directly with its step
            /// counter.
            /// </summary>
            public readonly Step[] steps;

            public Chapter(String clazz, String type, Step[] steps)
            {
                this.clazz = clazz;
                this.type = type;
                this.steps = steps;
            }

            public struct Step
            {
                public readonly String screen;
                /// <summary>
                /// Nullable so that a screen step can have no units; Is3D and the getters test
                /// HasValue.
                /// </summary>
                readonly Unit? unit;
                readonly Unit? enemy;
                public readonly String text;

                /// <summary>
                /// Screen step: nothing is shown in 3D, and BattleGuideScreens activates the screen
                /// by this name.
                /// </summary>
                public Step(String screen, String text)
                {
                    this.screen = screen;
                    unit = null;
                    enemy = null;
                    this.text = text;
                }

                public Step(Unit unit, Unit enemy, String text)
                {
                    screen = null;
                    this.unit = unit;
                    this.enemy = enemy;
                    this.text = text;
                }

                /// <summary>
                /// True only for steps built with the unit constructor; a default Step has no units
                /// and is not 3D.
                /// </summary>
                public bool Is3D => unit.HasValue && enemy.HasValue;

                public Unit GetUnit()
                {
                    if (unit.HasValue) return unit.Value;
                    // Callers check Is3D first, because screen steps throw here.
                    throw new NullReferenceException("BattleGuide unit is null");
                }

                public Unit GetEnemy()
                {
                    if (enemy.HasValue) return enemy.Value;
                    throw new NullReferenceException("BattleGuide enemy is null");
                }

                /// <summary>
                /// Total deaths on both sides; like the getters, it throws on screen steps.
                /// </summary>
                public int GetSumDie()
                {
                    return GetUnit().die + GetEnemy().die;
                }
            }
        }

        public struct Unit
        {
            public readonly String type;
            public readonly int num;
            /// <summary>
            /// A value larger than num makes every instance die.
            /// </summary>
            public readonly int die;

            public Unit(string type, int num, int die)
            {
                this.type = type;
                this.num = num;
                this.die = die;
            }
        }
    }
}
