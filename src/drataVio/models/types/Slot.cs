using Newtonsoft.Json;
using System;

namespace drataVio.models.types
{

	/// <summary>
	/// Represents a clothing manufacture location on a <c>Constants.AvatarItem</c>/<see cref="global::Items.Item"/>.
	/// The slots defined on an item can't be overlapping with others that are already equipped, which results in the following rules:
	/// <para>
	/// 	a) there can only be one item per slot at a time
	/// </para>
	/// <para>
	/// 	b) a new item can be equipped if the slots are completely disjunctive with
	///     already equipped ones or the overlapping ones can be automatically removed.
	/// </para>
	/// </summary>
	[JsonConverter(typeof(Converter))]
	public sealed class Slot : IEquatable<Slot>, IComparable<Slot>
	{
		/// <summary>
		/// Represents the slots that can be occupied on an avatar.
		/// </summary>
		public static readonly Slot
			bg = new Slot { name = "bg" },
			horse = new Slot { name = "horse" },
			avatar = new Slot { name = "avatar" },
			clothes = new Slot { name = "clothes" },
			head = new Slot { name = "head" },
			beard = new Slot { name = "beard" },
			badge = new Slot { name = "badge" },
			stars = new Slot { name = "stars" },
			frame = new Slot { name = "frame" };

		/// <summary>
		/// All available slots in logical order.
		/// </summary>
		public static readonly Slot[] ALL_SLOTS =
			{ bg, horse, avatar, clothes, head, beard, badge, stars, frame };

		/// <summary>
		/// Sorted slots that are actually cloth items.
		/// </summary>
		public static readonly Slot[] SORTED_SLOTS =
			{ horse, clothes, head, beard, badge };

		/// <summary>
		/// The unique ID of the slot.
		/// </summary>
		private int id { get; set; }

		/// <summary>
		/// The name of the slot.
		/// </summary>
		private string name { get; set; }

		/// <summary>
		/// What order the slots are rendered in.
		/// </summary>
		private int sort { get; set; }

		/// <summary>
		/// If true, this slot is necessary to render the avatar and thus can't be removed.
		/// </summary>
		public bool nonRemovable { get; private set; }

		/// <summary>
		/// Ids follow ALL_SLOTS order and sort follows SORTED_SLOTS order; slots missing from
		/// SORTED_SLOTS keep sort 0.
		/// </summary>
		static Slot()
		{
			for (int i = 0; i < ALL_SLOTS.Length; i++)
				ALL_SLOTS[i].id = i;

			for (int i = 0; i < SORTED_SLOTS.Length; i++)
				SORTED_SLOTS[i].sort = i;

			// These three slots are required to draw the avatar and are marked as not removable.
			foreach (var nonRemovable in new[] { horse, avatar, clothes })
				nonRemovable.nonRemovable = true;
        }

        public static implicit operator int(Slot slot)
		{
			return slot.id;
		}

		/// <summary>
		/// Every slot's name is accepted, so the converter reads back each name it writes.
		/// </summary>
		public static Slot ByName(string name)
		{
			switch (name)
			{
				case "bg": return Slot.bg;
				case "horse": return Slot.horse;
				case "avatar": return Slot.avatar;
				case "clothes": return Slot.clothes;
				case "head": return Slot.head;
				case "beard": return Slot.beard;
				case "badge": return Slot.badge;
				case "stars": return Slot.stars;
				case "frame": return Slot.frame;
			}
			throw new ArgumentException("no slot for name = " + name);
		}

		public bool Equals(Slot other)
		{
			return ReferenceEquals(this, other);
		}

		public int CompareTo(Slot other)
		{
			// Only meaningful between sorted slots; any slot outside SORTED_SLOTS ties with horse
			// at 0.
			return sort - other.sort;
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
	    {
		    return id;
	    }
		
		public sealed class Converter : JsonConverter
		{
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				Slot slot = value as Slot;
				writer.WriteValue(slot.name);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				// A null or non-string token throws; a present existingValue is replaced, since
				// slots are shared singletons.
				if (reader.Value is string name)
				{
					if (existingValue != null)
					{
						existingValue = ByName(name);
						return existingValue;
					}
					return ByName(name);
				}
				throw new ArgumentException("slot must not be null");
			}

			public override bool CanConvert(Type objectType)
			{
				return objectType == typeof(Slot);
			}
		}
	}
}
