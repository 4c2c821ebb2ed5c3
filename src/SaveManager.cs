using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps the whole game in one file under Application.persistentDataPath. It starts from that file
/// where it exists, else from the data file in Resources; the other managers read and change what
/// it holds.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public static SaveManager instance;

    [System.Serializable]
    public class GameDTO
    {
        public List<BalanceManager.CurrencySTO> balance;
        public List<LevelManager.StageDTO> stages;
        public List<SpotDTO> spots;
        public List<RecollectManager.RecollectDTO> recollects;
    }

    public GameDTO data;

    string SavePath
    {
        get { return Path.Combine(Application.persistentDataPath, "save.json"); }
    }

    void Awake()
    {
        instance = this;

        var json = File.Exists(SavePath) ? File.ReadAllText(SavePath) : Resources.Load<TextAsset>("game_data").text;
        data = JsonUtility.FromJson<GameDTO>(json);
    }

    public void Save()
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(SavePath, JsonUtility.ToJson(data));
    }
}
