using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reads the data tables, which are TextAssets under Resources (paths without extension).
/// </summary>
public class FileUtil
{
    /// <summary>
    /// Column i is named header[i]; a row with fewer cells gets "" for the rest, and cells beyond
    /// the header are dropped. The first line is the title line and is skipped, as are blank
    /// lines, so only data rows come back, in file order. A missing file logs an error and gives
    /// no rows.
    /// </summary>
    public static List<Dictionary<string, string>> ParseCSVByFilePath(string path, List<string> header, char separator)
    {
        List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null)
        {
            Debug.LogError("配置文件(" + path + ")不存在");
            return rows;
        }

        string[] lines = textAsset.text.Split('\n');
        // 第一行是标题
        for (int i = 1; i < lines.Length; ++i)
        {
            string line = lines[i].Replace("\r", "");
            if (line.Trim().Length == 0)
            {
                continue;
            }
            string[] cells = line.Split(separator);
            Dictionary<string, string> row = new Dictionary<string, string>();
            for (int j = 0; j < header.Count; ++j)
            {
                row[header[j]] = j < cells.Length ? cells[j] : "";
            }
            rows.Add(row);
        }
        return rows;
    }

    /// <summary>
    /// Parses the whole TextAsset with JsonUtility, so T must be a [Serializable] class with
    /// public fields (wrap arrays in an object). A missing file logs an error and gives default.
    /// </summary>
    public static T LoadJsonFile<T>(string path)
    {
        TextAsset textAsset = Resources.Load<TextAsset>(path);
        if (textAsset == null)
        {
            Debug.LogError("配置文件(" + path + ")不存在");
            return default(T);
        }
        return JsonUtility.FromJson<T>(textAsset.text);
    }
}
