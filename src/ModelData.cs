/*
 * Loads ModelData.cfg with the same fetch-and-decode steps as GameData and turns it into per-model
 * lookup tables keyed by integer id. Row 0 supplies the ids. Rows 1 to 3 give each id's CnName,
 * ResPath and ColorArr text. Parsing stops at the first empty line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class ModelData
{
    public List<int> Id = new List<int>();
    public Dictionary<int, string> CnName = new Dictionary<int, string>();
    public Dictionary<int, string> ResPath = new Dictionary<int, string>();
    public Dictionary<int, string> ColorArr = new Dictionary<int, string>();

    // Constructor: initialize model data
    public ModelData()
    {
        string configData = ReadTxt(GetTxtFilePath("ModelData.cfg"));
        string[] configLines = configData.Split('\n');
        for (int iRow = 0; iRow < configLines.Length; iRow++)
        {
            string line = configLines[iRow].TrimEnd('\r');
            if (line == string.Empty)
            {
                break;
            }

            string[] parts = line.Split('\t');
            if (iRow == 0)
            {
                for (int j = 1; j < parts.Length; j++)
                {
                    if (parts[j] == string.Empty)
                    {
                        break;
                    }
                    // Each header cell must parse as an integer, or int.Parse throws
                    // FormatException. A repeated id makes the later Add calls throw
                    // ArgumentException.
                    Id.Add(int.Parse(parts[j]));
                }
            }
            else if (iRow == 1)
            {
                for (int j = 1; j < Id.Count + 1; j++)
                {
                    // Cells are stored as raw text, so a blank cell maps its id to an empty string
                    // rather than a default. Each of these rows needs at least Id.Count + 1 cells.
                    CnName.Add(Id[j-1], parts[j]);
                }
            }
            else if (iRow == 2)
            {
                for (int j = 1; j < Id.Count + 1; j++)
                {
                    ResPath.Add(Id[j - 1], parts[j]);
                }
            }
            else if (iRow == 3)
            {
                for (int j = 1; j < Id.Count + 1; j++)
                {
                    ColorArr.Add(Id[j - 1], parts[j]);
                }
            }
        }
    }

    // Get the full file path of a txt file
    private string GetTxtFilePath(string fileName)
    {
        string path = "file://" + Application.streamingAssetsPath + "/jx/ConfigTable/" + fileName;             // for pc  
        if (Application.platform == RuntimePlatform.Android)
        {
            path = "jar:file://" + Application.dataPath + "!/assets/jx/ConfigTable/" + fileName;                    // for android
        }

        return path;
    }

    // Read the entire contents of a txt file
    private string ReadTxt(string path)
    {
        WWW www = new WWW(path);
        while (!www.isDone)
        {

        }
        byte[] bytes = www.bytes;
        // The bytes are copied out before Dispose releases the request.
        www.Dispose();
        // The tables are saved as UTF-16LE.
        return Encoding.Unicode.GetString(bytes);
    }
}
