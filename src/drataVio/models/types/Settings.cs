/*
 * Each named on/off setting is a shared instance that registers itself in instance by name and
 * listens for user change events. Its cached value follows Models.user.settings: on each user
 * change it reads the entry, treats a missing entry as off, and raises Changed only when the value
 * differs. SetValue leaves the cache alone; it runs ModifyUserSystem and relies on the following
 * user change to update _value and notify observers. SaveLocally writes to DataStore under
 * "settings." plus the name, separately from the server value.
 */
using System;
using drataVio.core;
using drataVio.core.actions;
using System.Collections.Generic;

namespace drataVio.models.types
{
	/// <summary>
	/// Represents on/off Strings from <c>Models.user.settings</c>. Some are local value only, though.
	/// </summary>
	public class Settings
	{
		public const string VERSION_NAME = "settings.version";

		/// <summary>
		/// Declared before the setting fields so it is already initialized when their constructors
		/// add to it; static fields initialize in textual order.
		/// </summary>
		public static readonly Dictionary<string, Settings> instance = new Dictionary<string, Settings>();

		public static readonly Settings
			MUSIC = new Settings("music"),
			SOUND = new Settings("sound"),
			AMBIENCE = new Settings("ambience"),
			BUILDING_LEVEL = new Settings("buildingLevel"),
			PUSH_MESSAGES = new Settings("pushMessages"),
			FRIENDLIST = new Settings("friendlist"),
			INFO_OVERLAY = new Settings("info"),
			CHAT_GLOBAL = new Settings("chat_global"),
			QUEST_TRACKING = new Settings("questTracking");
		
		public delegate void SettingChanged(bool isEnabled);
		public event SettingChanged Changed;


		public string dataStoreName => "settings." + _name;

		private readonly string _name;
		private bool _value;

		private Settings(string name)
		{
			_name = name;
			_value = false;

			ChangeEventSource<User>.Changed += UserChanged;

			instance[name] = this;
		}

		public override string ToString()
		{
			return _name;
		}

		public void ToggleValue()
		{
			SetValue(!_value);
		}

		public void SetValue(bool value)
		{
			if (Models.user == null) 
				throw new InvalidOperationException("user model not available");

			// Skips the request when the value already matches the cache. The cache only updates
			// after the user model changes.
			if (value == _value) 
				return;

			new ModifyUserSystem(_name, value ? "1" : "0").Run();
		}

		public bool IsEnabled()
		{
			return _value;
		}

		private void UserChanged()
		{
			// get value and only take action if it actually changed
			Models.user.settings.TryGetValue(_name, out var val);
			if (val != _value)
			{
				_value = val;

				// forward event to observers
				if (Changed != null)
					Changed(_value);
			}
		}
		
		public void SaveLocally(bool val)
		{
			DataStore.SetInt(dataStoreName, val ? 1 : 0);
		}

		public void SaveLocally(int val)
		{
			DataStore.SetInt(dataStoreName, val);
		}

	}
}
