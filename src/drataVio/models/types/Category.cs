/*
 * Defines a closed set of eleven item categories as shared instances, compared by reference and
 * ordered by their position in ALL_SORTED. The static constructor numbers the instances, and that
 * id serves as the hash code, the sort key and the implicit int value. A JSON converter writes a
 * category as its name and reads it back through ByName, so only the eleven listed names parse.
 */
using System;
using Newtonsoft.Json;

namespace drataVio.models.types
{

    /// <summary>
    /// Represents the category of an item.
    /// </summary>
    [JsonConverter(typeof(Converter))]
    public sealed class Category : IEquatable<Category>, IComparable<Category>
    {
        /// <summary>
        /// The slots each category occupies, which basically forbids different items of
        /// the same slot and thus category for a bike
        /// </summary>
        public static readonly Category
            frame = new Category { name = "frame" },
            fork = new Category { name = "fork" },
            wheels = new Category { name = "wheels" },
            fender = new Category { name = "fender" },
            seat = new Category { name = "seat" },
            tank = new Category { name = "tank" },
            bar = new Category { name = "bar" },
            lamp = new Category { name = "lamp" },
            exhaust = new Category { name = "exhaust" },
            decalFrame = new Category { name = "decalFrame" },
            decalTank = new Category { name = "decalTank" };

        /// <summary>
        /// All available categories in logical order.
        /// </summary>
        public static readonly Category[] ALL_SORTED =
            { frame, fork, wheels, fender, seat, tank, bar, lamp, exhaust, decalFrame, decalTank };

        /// <summary>
        /// The unique ID of the category.
        /// </summary>
        private int id { get; set; }

        /// <summary>
        /// The name of the category.
        /// </summary>
        private string name { get; set; }

        /// <summary>
        /// Static field initializers run before this body, so every instance exists when ids are
        /// assigned: frame gets 0 and decalTank gets 10. Reordering ALL_SORTED changes the ids and
        /// therefore comparisons, hash codes and int conversions.
        /// </summary>
        static Category()
        {
            for (int i = 0; i < ALL_SORTED.Length; i++)
                ALL_SORTED[i].id = i;
        }

        /// <summary>
        /// Lets a Category be used directly as an int, for example as an array index. A null
        /// category throws here.
        /// </summary>
        public static implicit operator int(Category category)
        {
            return category.id;
        }

        /// <summary>
        /// Repeats the names of the static fields. A new category needs a case here, or the
        /// converter cannot read it. An unknown or null name throws ArgumentException.
        /// </summary>
        public static Category ByName(string name)
        {
            switch (name)
            {
                case "frame": return Category.frame;
                case "exhaust": return Category.exhaust;
                case "decalFrame": return Category.decalFrame;
                case "fork": return Category.fork;
                case "wheels": return Category.wheels;
                case "fender": return Category.fender;
                case "seat": return Category.seat;
                case "tank": return Category.tank;
                case "decalTank": return Category.decalTank;
                case "bar": return Category.bar;
                case "lamp": return Category.lamp;
            }
            throw new ArgumentException("no category for name = " + name);
        }

        /// <summary>
        /// Equality is by reference, so two Category values match only when they are the same
        /// instance, such as the one ByName returns.
        /// </summary>
        public bool Equals(Category other)
        {
            return ReferenceEquals(this, other);
        }

        public int CompareTo(Category other)
        {
            // Ids range from 0 to 10, so the subtraction cannot overflow. A negative result means
            // this category sorts earlier.
            return id - other.id;
        }

        public override bool Equals(Object obj)
        {
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return id;
        }

        public sealed class Converter : JsonConverter
        {
            /// <inheritdoc />
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                Category category = value as Category;
                writer.WriteValue(category.name);
            }

            /// <inheritdoc />
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                JsonSerializer serializer)
            {
                // Accepts only a string token; a null or non-string value throws. Both branches
                // return the same shared instance, and existingValue is replaced rather than
                // changed.
                if (reader.Value is string name)
                {
                    if (existingValue != null)
                    {
                        existingValue = ByName(name);
                        return existingValue;
                    }
                    else
                    {
                        return ByName(name);
                    }
                }
                else
                {
                    throw new ArgumentException("category must not be null");
                }
            }

            /// <inheritdoc />
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(Category);
            }
        }
    }
}
