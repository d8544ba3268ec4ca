
/// <summary>
/// One entry of a LevelList.
/// </summary>
public class LevelData
{
	public string mName;
	
	public LevelData(string name)
	{
		mName = name;
	}
}
