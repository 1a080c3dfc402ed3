// Stand-in for the CloudOnce plug-in (Trollpants.CloudOnce.CloudPrefs): the cloud variables that a
// project's generated CloudVariables class is made of. A variable keeps its value on the device (in the
// stand-in's file, see CloudState); Cloud.Storage.Save/Load moves a snapshot of all of them to and from the cloud.
using System;
using System.Globalization;

namespace Trollpants.CloudOnce.CloudPrefs
{
	public sealed class CloudString
	{
		readonly string key;
		readonly string defaultValue;

		public CloudString(string key, string defaultValue)
		{
			this.key = key;
			this.defaultValue = defaultValue;
		}

		public string Value
		{
			get { return CloudState.Current.Get(key) ?? defaultValue; }
			set { CloudState.Current.Set(key, value ?? string.Empty); }
		}
	}

	public sealed class CloudDateTime
	{
		readonly string key;
		readonly DateTime defaultValue;

		public CloudDateTime(string key, DateTime defaultValue)
		{
			this.key = key;
			this.defaultValue = defaultValue;
		}

		public DateTime Value
		{
			get
			{
				var s = CloudState.Current.Get(key);
				return s != null && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? d : defaultValue;
			}
			set { CloudState.Current.Set(key, value.ToString("o", CultureInfo.InvariantCulture)); }
		}
	}
}
