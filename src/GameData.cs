/*
 * Loads the tab-separated table GameData.cfg once, in the constructor, and exposes it as public
 * collections keyed by header name. The constructor builds a platform-specific URL, reads the
 * whole file synchronously and decodes it. It then parses the first three rows: the header fills
 * EnName, and the next two rows become integer values in GameType and ModelId.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GameData
{
    public List<string> EnName = new List<string>();
    public Dictionary<string, int> GameType = new Dictionary<string, int>();
    public Dictionary<string, int> ModelId = new Dictionary<string, int>();

    // Constructor: initialize game data
    public GameData()
    {
        string configData = ReadTxt(GetTxtFilePath("GameData.cfg"));
        string[] configLines = configData.Split('\n');
        for (int iRow = 0; iRow < configLines.Length; iRow++)
        {
            // Stripping '\r' lets files with Windows line endings parse. The first empty line ends
            // parsing, so any rows after it are ignored.
            string line = configLines[iRow].TrimEnd('\r');
            if (line == string.Empty)
            {
                break;
            }

            string[] parts = line.Split('\t');
            if (iRow == 0)
            {
                // Column 0 is skipped, and names stop at the first empty cell, e.g. the header
                // "\tRun\tJump" gives EnName [Run, Jump].
                for (int j = 1; j < parts.Length; j++)
                {
                    if (parts[j] == string.Empty)
                    {
                        break;
                    }
                    EnName.Add(parts[j]);
                }
            }
            else if (iRow == 1)
            {
                // Reads one cell per header name, so a row shorter than the header throws
                // IndexOutOfRangeException. A blank cell counts as 0, e.g. "\t3\t" gives Run=3,
                // Jump=0. A repeated name makes Add throw ArgumentException.
                for (int j = 1; j < EnName.Count+1; j++)
                {
                    if (parts[j] == string.Empty)
                    {
                        parts[j] = "0";
                    }
                    GameType.Add(EnName[j-1], int.Parse(parts[j]));
                }
            }
            else if (iRow == 2)
            {
                for (int j = 1; j < EnName.Count + 1; j++)
                {
                    if (parts[j] == string.Empty)
                    {
                        parts[j] = "0";
                    }
                    ModelId.Add(EnName[j - 1], int.Parse(parts[j]));
                }
            }
        }
    }
    // Get the full file path of a txt file
    private string GetTxtFilePath(string fileName)
    {
        string path = "file://" + Application.streamingAssetsPath + "/jx/ConfigTable/" + fileName;             // for pc  
        // On Android it points inside the installed package's assets.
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
        // Blocks the calling thread until the request finishes, so the constructor returns with
        // the data already loaded.
        while (!www.isDone)
        {

        }
        byte[] bytes = www.bytes;
        www.Dispose();
        // The tables are saved as UTF-16LE.
        return Encoding.Unicode.GetString(bytes);
    }
}
