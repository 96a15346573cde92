/*
 * Saves and loads the world level and star level as two consecutive ints, eight bytes in total, in
 * the machine's byte order. Load must be called at the same stream position at which Save wrote
 * them.
 */
using System.IO;
using UnityEngine;
using Inventory.Serialization;
using Log = Utility.Log;

namespace LevelSelect.Difficulty.Serialization
{
    public class DifficultySerialization
    {
        public static void Save(FileStream file)
        {
            int worldLevel = DifficultyHandler.WorldLevel;
            int starLevel = DifficultyHandler.StarLevel;

            int[] ints = new int[]
            { 
                worldLevel, starLevel
            };

            // Buffer.BlockCopy copies the ints' raw memory, so the stored byte order is that of
            // the machine that saved the file.
            byte[] levelBytes = new byte[ints.Length * sizeof(int)];
            System.Buffer.BlockCopy(ints, 0, levelBytes, 0, levelBytes.Length);

            file.Write(levelBytes, 0, levelBytes.Length);
        }

        public static void Load(FileStream file)
        {
            byte[] intBytes = new byte[2 * sizeof(int)];
            // The return value of Read is not checked, so any bytes it does not fill stay zero and
            // load as level 0.
            file.Read(intBytes, 0, intBytes.Length);

            int[] ints = new int[2];

            System.Buffer.BlockCopy(intBytes, 0, ints, 0, intBytes.Length);
            int worldLevel = ints[0];

            int starLevel = ints[1];


            DifficultyHandler.WorldLevel = worldLevel;
            DifficultyHandler.StarLevel = starLevel;
        }
    }
}
