/// <summary>
/// Lists the game modes a race can be played in.
/// </summary>
public enum GameStyles
{
	前三名赛,
	无损赛,
	超越对手赛,
}
