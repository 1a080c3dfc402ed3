/*
 * Parses a "key: value" text into static version and message values that persist until the next
 * parse.
 */
using System.Linq;

public static class DownloadAndInitializeStatus
{
	/// <summary>
	/// basics version info
	/// </summary>
	private static int version = -1;

	/// <summary>
	/// for downloader messages
	/// </summary>
	private static string message;

	public static int Version
	{
		get { return version; }
	}

	public static string Message
	{
		get { return message; }
	}

	public static bool SetVersionAndMessage(string fileText)
	{
		var lines = fileText
			.Split(new [] {"\n"}, System.StringSplitOptions.RemoveEmptyEntries);

		// Lines starting with # are comments. Other lines split at the first colon only, so values
		// may hold colons, and Trim removes a trailing \r left by the \n split.
		var pairList = lines
			.Where(c => c.IndexOf("#") != 0)
			.Select(l => l.Split(new [] { ':' }, 2)
			.Select(c => c.Trim()).ToList());

		foreach (var l in pairList)
		{
			var pair = l.ToList();
			var key = pair[0];
			switch (key)
			{
				case "version":
					version = int.Parse(pair[1]);
				break;
				case "message":
					message = pair[1].Replace("\\n", "\n");
				break;
			}
		}

		// Success needs a positive version. Version starts at -1, so a first file with no version
		// line returns false.
		return version > 0;
	}
}
