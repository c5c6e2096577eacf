/*
 * Groups labyrinth levels in levelsList under a pack id and a name, which is empty when none is
 * given.
 */
using System.Collections.Generic;

public class LevelPack {
	public int id;
	public string name;
	public List<LabyrinthLevel> levelsList = new List<LabyrinthLevel>();
	
	public LevelPack(int id, string name) {
		this.id = id;
		this.name = name;
	}
	
	public LevelPack(int id) {
		this.id = id;
		this.name = string.Empty;
	}
}
