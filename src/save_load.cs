/*
 * Persists player progress to a binary file, by default at one fixed path per platform. SaveData
 * writes every field under a named key in GetObjectData and reads the same keys back in its
 * serialization constructor, so the two must stay in step. SaveLoad picks the file path once and
 * writes or reads a SaveData with BinaryFormatter, falling back to a fresh default SaveData when
 * no file exists.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[System.Serializable]
public class SaveData : ISerializable {
    public string CLOUD_KEY = string.Empty;
    public string user_name = "N";
    public bool[] stage_unlocked = new bool[] { true, false, false }; // 스테이지 잠금해제 여부 
    public int[] equipment = new int[6]; // 장비 장착 여부 
    public int user_score; // 유저 점수 
    public int user_freejump = 3; // 무점프 보유 개수 
    public long user_day; // 로그인 시간 -> 다음 보상은 하루 후 
    public int user_reward;
    public bool tutorial_completed;
    public bool[] dr_jumpsuit = new bool[3]; // 점프슈트 획득 여부 
    // 스테이지 하이스코어 
    public int[] stage_score = new int[3];
    // 월드 하이스코어
    public int[] HS_score = new int[10];
    public string[] HS_names = new string[10];

    public SaveData() {
    }

    /// <summary>
    /// Field initializers run before this body, so each array already has its default length and
    /// the loops below read exactly that many indexed keys; a key absent from the stored data makes
    /// GetValue throw.
    /// </summary>
    public SaveData(SerializationInfo info, StreamingContext ctxt) {
        // Get the values from info and assign them to the appropriate properties
        user_name = (string)info.GetValue("username", typeof(string));

        user_score = (int)info.GetValue("userscore", typeof(int));

        // stage_score is filled in the same loop, so it must be at least as long as stage_unlocked
        // (both are 3).
        int i = stage_unlocked.Length;
        for (int j = 0; j < i; j++) {
            stage_unlocked[j] = (bool)info.GetValue("stageunloked" + j, typeof(bool));
            stage_score[j] = (int)info.GetValue("stagescore" + j, typeof(int));
        }
        i = HS_score.Length;
        // HS_names shares this loop and must match HS_score's length of 10.
        for (int j = 0; j < i; j++) {
            HS_score[j] = (int)info.GetValue("score" + j, typeof(int));
            HS_names[j] = (string)info.GetValue("names" + j, typeof(string));
        }
        i = equipment.Length;
        for (int j = 0; j < i; j++) {
            equipment[j] = (int)info.GetValue("equip" + j, typeof(int));
        }

        user_day = (long)info.GetValue("userday", typeof(long));

        user_reward = (int)info.GetValue("userreward", typeof(int));

        user_freejump = (int)info.GetValue("userfreejump", typeof(int));

        i = dr_jumpsuit.Length;
        for (int j = 0; j < i; j++) {
            dr_jumpsuit[j] = (bool)info.GetValue("drjumpsuit" + j, typeof(bool));
        }
        CLOUD_KEY = (string)info.GetValue("CLOUD_KEY", typeof(string));

        tutorial_completed = (bool)info.GetValue("tutorial", typeof(bool));
    }

    /// <summary>
    /// Each key written here is read back by the same name in the constructor; renaming one breaks
    /// loading of existing files, while write order does not matter.
    /// </summary>
    public void GetObjectData(SerializationInfo info, StreamingContext ctxt) {
        info.AddValue("username", user_name);

        info.AddValue("userscore", user_score);

        int i = stage_unlocked.Length;
        for (int j = 0; j < i; j++) {
            // For example, stage index 2 is stored as stageunloked2 and stagescore2.
            info.AddValue("stageunloked" + j, stage_unlocked[j]);
            info.AddValue("stagescore" + j, stage_score[j]);
        }
        i = HS_score.Length;
        for (int j = 0; j < i; j++) {
            info.AddValue("score" + j, HS_score[j]);
            info.AddValue("names" + j, HS_names[j]);
        }
        i = equipment.Length;
        for (int j = 0; j < i; j++) {
            info.AddValue("equip" + j, equipment[j]);
        }

        info.AddValue("userday", user_day);

        info.AddValue("userreward", user_reward);

        info.AddValue("userfreejump", user_freejump);

        i = dr_jumpsuit.Length;
        for (int j = 0; j < i; j++) {
            info.AddValue("drjumpsuit" + j, dr_jumpsuit[j]);
        }
        info.AddValue("CLOUD_KEY", CLOUD_KEY);

        info.AddValue("tutorial", tutorial_completed);
    }
}

public class SaveLoad {
    // current save file
    public static string currentFilePath = pathForDocumentsFile("SaveData.cjc");

    public static void Save(SaveData data) {
        Save(data, currentFilePath);
    }

    public static void Save(SaveData data, string filePath) {
        // FileMode.Create replaces any existing file, so each save overwrites the previous one
        // whole.
        Stream stream = File.Open(filePath, FileMode.Create);
        BinaryFormatter bformatter = new BinaryFormatter();
        // Save and Load install the same binder.
        bformatter.Binder = new VersionDeserializationBinder();

        bformatter.Serialize(stream, data);
        stream.Close();
    }

    public static SaveData Load() {
        return Load(currentFilePath);
    }

    /// <summary>
    /// With no file, returns the SaveData defaults (only stage 1 unlocked, three free jumps, user
    /// name "N"); if deserializing throws, the stream is still closed and the exception propagates.
    /// </summary>
    public static SaveData Load(string filePath) {
        SaveData save = new SaveData();

        if (File.Exists(filePath)) {
            Stream stream = File.Open(filePath, FileMode.Open);
            BinaryFormatter bformatter = new BinaryFormatter();
            bformatter.Binder = new VersionDeserializationBinder();

            try {
                save = (SaveData)bformatter.Deserialize(stream);
            } finally {
                stream.Close();
            }
        }

        return save;
    }

    static string pathForDocumentsFile(string filename) {
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            // On iPhone this drops the last five characters of dataPath and then its final folder,
            // and saves under Documents there.
            string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(Path.Combine(path, "Documents"), filename);
        } else if (Application.platform == RuntimePlatform.Android) {
            string path = Application.persistentDataPath;
            // Android saves in the parent of persistentDataPath; for /x/y/files the file is
            // /x/y/SaveData.cjc.
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        } else {
            // Other platforms use the parent folder of dataPath.
            string path = Application.dataPath;
            path = path.Substring(0, path.LastIndexOf('/'));
            return Path.Combine(path, filename);
        }
    }
}
