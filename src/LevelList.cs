
/// <summary>
/// The levels a level grid (LevelScrollViewWrapper) shows, in display order.
/// </summary>
public interface LevelList
{
	int GetCount();
	LevelData GetLevelData(int i);
	bool IsLevelUnlocked(string name);
}
