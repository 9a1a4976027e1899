/*
 * Reads the character table from Resources once, on the first call to Dic, and keeps it in a
 * static dictionary keyed by each row's first cell. Lis and Tem both go through Dic, so whichever
 * runs first does the load.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the character table, Resources/Data/PlayerTemplate: a header line, then one row a
/// character, cells separated by tabs, in the order the select scene shows them.
/// </summary>
public class PlayerTemplate
{
    public string key;
    public string Name;
    public string Describtion;
    public int UnlockType;
    public int UnlockValue;
    public string UnlockDiscription;
    public string PrefabPath01;

    private static Dictionary<string, PlayerTemplate> sDic;

    public static Dictionary<string, PlayerTemplate> Dic()
    {
        if (sDic == null)
        {
            sDic = new Dictionary<string, PlayerTemplate>();
            var lines = Resources.Load<TextAsset>("Data/PlayerTemplate").text.Split('\n');
            // Starts at 1 to skip the header line.
            for (var i = 1; i < lines.Length; i++)
            {
                // Trimming '\r' lets files with Windows line ends parse. A row that does not split
                // into exactly seven cells, such as a blank last line, is skipped.
                var cells = lines[i].TrimEnd('\r').Split('\t');
                if (cells.Length == 7)
                {
                    // A repeated key makes Add throw, and a non-numeric unlock cell makes
                    // int.Parse throw, in both cases during the first call.
                    sDic.Add(cells[0], new PlayerTemplate
                    {
                        key = cells[0],
                        Name = cells[1],
                        Describtion = cells[2],
                        UnlockType = int.Parse(cells[3]),
                        UnlockValue = int.Parse(cells[4]),
                        UnlockDiscription = cells[5],
                        PrefabPath01 = cells[6],
                    });
                }
            }
        }
        return sDic;
    }

    public static List<PlayerTemplate> Lis()
    {
        return new List<PlayerTemplate>(Dic().Values);
    }

    public static PlayerTemplate Tem(string key)
    {
        PlayerTemplate template;
        // An unknown key gives null rather than throwing.
        return Dic().TryGetValue(key, out template) ? template : null;
    }
}
