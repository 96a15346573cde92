/*
 * Holds the money balance as a static float and writes it to or reads it from a caller-supplied
 * stream as raw float bytes. Save and Load must stay symmetric, because the stream carries no
 * field markers.
 */
using System;
using System.IO;
using UnityEngine;

namespace AdventureParty
{
    public static class Currencies
    {
        private static float money;

        public static float Money { get => money; set => money = value; }

        public enum CurrencyType
        {
            Money = 1
        }

        public static void Save(FileStream filestream)
        {
            // The order of this array defines the stored layout, so any value added here must be
            // read back in the same position by Load.
            var floatArray = new float[]
            {
                Money,
            };
            
            // One float occupies 4 bytes, so one value produces a 4-byte record.
            byte[] byteArray = new byte[floatArray.Length * sizeof(float)];
            Buffer.BlockCopy(floatArray, 0, byteArray, 0, byteArray.Length);
            filestream.Write(byteArray, 0, byteArray.Length);
        }

        public static void Load(FileStream filestream)
        {
            byte[] byteArray = new byte[sizeof(float)];
            filestream.Read(byteArray, 0, byteArray.Length);
            var floatArray = new float[1];
            Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);
            Money = floatArray[0];
        }


    }
}
