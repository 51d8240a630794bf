/*
 * Plain record for one level: its id, scene name, display name, a type number and whether it is a
 * minigame.
 */
using System;

[System.Serializable]
public class LevelData
{
	public int id;
	
	public string scene;
	
	public string printableName;
	
	public int type;
	
	public bool minigame;
	
	public LevelData(int id, string scene, string printableName, int type, bool minigame)
	{
		this.id = id;
		this.scene = scene;
		this.printableName = printableName;
		this.type = type;
		this.minigame = minigame;
	}

}
