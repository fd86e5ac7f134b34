/// <summary>
/// Holds one achievement row parsed from a pipe-separated text line.
/// </summary>
public class AchievementData
{
	public string id;
	public string content;
	public int rewardIcon;
	public int rewardNum;
	public int contentType;
	public int totalProgress;
	public int depth;
}
