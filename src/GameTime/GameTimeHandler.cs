/*
 * Saves and loads the one shared game clock. Save writes the hour and the total day count as two
 * ints, which is 8 bytes in the machine's byte order. Load reads those 8 bytes back and builds a
 * fresh clock from them. Month and year are not stored; they are worked out again from the day
 * total.
 */
using UnityEngine;
using System.IO;

namespace GameTime
{
    public static class GameTimeHandler
    {
        private static DateTime currentDateTime = new DateTime();

        public static DateTime CurrentDateTime { get => currentDateTime; set => currentDateTime = value; }

        public static void Save(FileStream file)
        {
            int hour = CurrentDateTime.Hours;
            // The total day count is saved instead of day, month and year, because setting Days
            // later rebuilds the other fields.
            int day = CurrentDateTime.PureDays;
            int[] toSave = new int[] { hour, day };
            byte[] bytes = new byte[toSave.Length * sizeof(int)];
            System.Buffer.BlockCopy(toSave, 0, bytes, 0, bytes.Length);
            file.Write(bytes, 0, bytes.Length);
        }

        public static void Load(FileStream file)
        {
            int hour = 0;
            int day = 0;

            byte[] bytes = new byte[sizeof(int) * 2];
            file.Read(bytes, 0, bytes.Length);

            int[] savedValues = new int[2];
            System.Buffer.BlockCopy(bytes, 0, savedValues, 0, bytes.Length);

            hour = savedValues[0];
            day = savedValues[1];

            // A fresh clock starts at zero, so setting Days adds the whole saved total to pureDays
            // and Simplify rolls it into months and years; example: 400 days gives year 1, month
            // 1, day 4.
            CurrentDateTime = new DateTime();
            CurrentDateTime.Hours = hour;
            CurrentDateTime.Days = day;
        }
    }
}
