/*
 * Holds one labyrinth level's id, level name, creator name and difficulty. Constructors that take
 * no name set it to string.Empty rather than null. Constructors that take no difficulty use
 * DefaultDifficulty.
 */
using UnityEngine;

public class LabyrinthLevel {
	/// <summary>
	/// Read when a level is constructed, so changing it affects only levels created afterwards.
	/// </summary>
	public static GameController.Difficulty DefaultDifficulty = GameController.Difficulty.NORMAL;

	public LabyrinthLevel(int id, string levelName, string creatorName, GameController.Difficulty difficulty) {
		this.id = id;
		this.levelName = levelName;
		this.creatorName = creatorName;
		this.difficulty = difficulty;
	}
	public LabyrinthLevel(int id, GameController.Difficulty difficulty) {
		this.id = id;
		this.creatorName = string.Empty;
		this.levelName = string.Empty;
		this.difficulty = difficulty;
	}
	public LabyrinthLevel(int id, string creatorName) {
		this.id = id;
		this.creatorName = creatorName;
		this.levelName = string.Empty;
		this.difficulty = LabyrinthLevel.DefaultDifficulty;
	}
	public LabyrinthLevel(int id) {
		this.id = id;
		this.creatorName = string.Empty;
		this.levelName = string.Empty;
		this.difficulty = LabyrinthLevel.DefaultDifficulty;
	}
	public int id;
	public string creatorName;
	public string levelName;
	public GameController.Difficulty difficulty;
}
