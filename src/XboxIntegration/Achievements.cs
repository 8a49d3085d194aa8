/*
 * Defines the achievement record type and a fixed set of eleven shared achievements.
 */
using System;

namespace Assets.Scripts.XboxIntegration
{
	/// <summary>
	/// Pairs a numeric Id with an API name string and a readable display name.
	/// </summary>
	public class Achievement
	{
		public int Id;
		public String ApiName;
		public String DisplayName;

		public Achievement(int id, String apiName, String displayName)
		{
			Id = id;
			ApiName = apiName;
			DisplayName = displayName;
		}
	}

	/// <summary>
	/// Ids run from 1 to 11 with no gaps, each API name is unique, and each is the upper-case,
	/// underscore-separated form of its field name. Each field is static and not readonly, so any
	/// code could replace it.
	/// </summary>
	public static class Achievements
	{
		public static Achievement OpenedGame = new Achievement(1, "OPENED_GAME", "Opened Game");
		public static Achievement FirstSteps = new Achievement(2, "FIRST_STEPS", "First Steps");
		public static Achievement FirstClone = new Achievement(3, "FIRST_CLONE", "new clone who dis?");
		public static Achievement FirstDeath = new Achievement(4, "FIRST_DEATH", "Owie Oof My Bones");
		public static Achievement SurvivedReiII = new Achievement(5, "SURVIVED_REI_II", "Survived Rei II");
		public static Achievement LetCloneSurvive = new Achievement(6, "LET_CLONE_SURVIVE", "Empathy");
		public static Achievement ZapClone = new Achievement(7, "ZAP_CLONE", "Zap, Crackle, and Pop!");
		public static Achievement Die100 = new Achievement(8, "DIE_100", "lmao dead");
		public static Achievement SurvivedDeadBodies = new Achievement(9, "SURVIVED_DEAD_BODIES", "Survived Dead Bodies Aren't Much Fun");
		public static Achievement SurvivedDangerous = new Achievement(10, "SURVIVED_DANGEROUS", "Survived Dangerous");
		public static Achievement GameOver = new Achievement(11, "GAME_OVER", "Game Over");
	}
}
