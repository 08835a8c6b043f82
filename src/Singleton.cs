using UnityEngine;

/// <summary>
/// Created on first access to Instance. Init must run before db, audioManager or gpgsManager are
/// used, and it needs the AudioManager and AdMob objects in the scene.
/// </summary>
public class Singleton
{
	private static Singleton _instance;

	public string[] unitString = { "Byte", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB", "VB", "RB ", "OB ", "QB ", "XC", "aa" };

	public enum GameMode { Alphago, VS, Multi }

	public GPGSManager gpgsManager;
	public DataBase db;
	public AdMob adMob;
	public AudioManager audioManager;
	public GameMode gameMode;
	public bool isPlayer1;

	public static Singleton Instance {
		get {
			if (_instance == null) {
				_instance = new Singleton();
			}
			return _instance;
		}
	}

	public void Init() {
		gpgsManager = new GPGSManager();
		audioManager = GameObject.Find("AudioManager").GetComponent<AudioManager>();
		db = new DataBase();
		adMob = GameObject.Find("AdMob").GetComponent<AdMob>();
            
		adMob.Init();

        
		gpgsManager.LoginGPGS();
	}

	
	public enum SkillName { shotAccuracyRate, straightShot, checkHurdle, angleShot }
	public static SkillName skillName;
	public int killableDistancesIndex;
	public string targetName;
	// The match screen's lights, one per SkillName, set by UIManager.
	public ProcessingResult[] skillLights;

	/// <summary>
	/// Random.Range excludes its upper bound, so the odds are 1 in (11 - level). Level 5 gives 1 in
	/// 6, and level 10 always succeeds. The outcome shows on the skill's light.
	/// </summary>
	public bool InvokeSkill(int index) {
		bool result = Random.Range(0, 11 - Instance.db.skillFormat[index].level) == 0;
		skillLights[index].ApplyResult(result);
		return result;
	}	
}
