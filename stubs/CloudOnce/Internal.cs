// Stand-in for the CloudOnce plug-in (Trollpants.CloudOnce.Internal): the leaderboard and achievement
// handles that the project's generated Leaderboards/Achievements classes hand out, and a request's result.
namespace Trollpants.CloudOnce.Internal
{
	public class UnifiedLeaderboard
	{
		public UnifiedLeaderboard(string id) { ID = id; }

		public string ID { get; private set; }

		public void ShowOverlay() { Cloud.Leaderboards.ShowOverlay(ID); }
	}

	public class UnifiedAchievement
	{
		public UnifiedAchievement(string id) { ID = id; }

		public string ID { get; private set; }
	}

	public class CloudRequestResult<T>
	{
		internal CloudRequestResult(T result, string error) { Result = result; Error = error; }

		public T Result { get; private set; }

		public bool HasError => !string.IsNullOrEmpty(Error);

		internal string Error { get; private set; }
	}
}
