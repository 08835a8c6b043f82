using System.IO;
using UnityEngine;

/// <summary>
/// The player's records, read from records.json in Application.persistentDataPath when created and
/// written back by SaveAll, and the computer's skill levels (0 to 10), one per Singleton.SkillName.
/// </summary>
public class DataBase
{
    public class Data {
        public int wonBestFive, lostBestFive;
        public int wonWhiteStone, lostWhiteStone, drawWhiteStone;
        public int wonBlackStone, lostBlackStone, drawBalckStone;
    }

    public class SkillFormat {
        public int level = 5;
    }

    public Data data = new Data();
    public SkillFormat[] skillFormat = new SkillFormat[System.Enum.GetValues(typeof(Singleton.SkillName)).Length];
    private string path = Path.Combine(Application.persistentDataPath, "records.json");

    public DataBase() {
        for (int i = 0; i < skillFormat.Length; i++) {
            skillFormat[i] = new SkillFormat();
        }
        if (File.Exists(path)) {
            data = JsonUtility.FromJson<Data>(File.ReadAllText(path));
        }
    }

    public void SaveAll() {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, JsonUtility.ToJson(data));
    }
}
