/*
 * Holds the shared state for a voltage-matching minigame that runs as a game script. Static fields
 * track a running value x, a second value y, their zero-padded sum, target and node values, result
 * colours and a deadline. The constructor hooks OnTick and OnShutdown into the script's Tick and
 * Aborted events. Callers adjust x with TakeVoltage or AddVoltage, then call WorkOutTotal before
 * ColorController, because the colour check reads TotalNumber and only WorkOutTotal refreshes it.
 */
using GTA;
using GTA.Math;
using GTA.UI;
using GTA.Native;
using NAudio;
using NAudio.Wave;
using System.Windows.Forms;

namespace Voltlab 
{
    partial class Voltlab : Script
    {
        public int currentValue = 0;
        /// <summary>
        /// Six bar values, each starting at 255.
        /// </summary>
        private int Bar1 = 255;
        private int Bar2 = 255;
        private int Bar3 = 255;
        private int Bar4 = 255;
        private int Bar5 = 255;
        private int Bar6 = 255;
        /// <summary>
        /// Each bar keeps its own RGB triple, so one bar's colour can change without touching the
        /// others, though all six start at 82, 179, 125.
        /// </summary>
        private int Bar1Color1 = 82;
        private int Bar1Color2 = 179;
        private int Bar1Color3 = 125;
        private int Bar2Color1 = 82;
        private int Bar2Color2 = 179;
        private int Bar2Color3 = 125;
        private int Bar3Color1 = 82;
        private int Bar3Color2 = 179;
        private int Bar3Color3 = 125;
        private int Bar4Color1 = 82;
        private int Bar4Color2 = 179;
        private int Bar4Color3 = 125;
        private int Bar5Color1 = 82;
        private int Bar5Color2 = 179;
        private int Bar5Color3 = 125;
        private int Bar6Color1 = 82;
        private int Bar6Color2 = 179;
        private int Bar6Color3 = 125;

        /// <summary>
        /// These fields are static, so every instance and every static helper below reads and
        /// writes the same values.
        /// </summary>
        public static int Intro;
        public static int Outro;
        public static int Failed;
        public static int Target1;
        public static int Target2;
        public static int Target3;
        public static int Left1;
        public static int Left2;
        public static int Left3;
        public static int FakeResult1;
        public static int FakeResult2;
        public static int FakeResult3;
        public static int x;
        public static int y;
        public static int TotalNumber;
        public static string TotalNumberString;
        public static int CurrentNode;
        public static int SelectedNode;
        public static int Node1Controls;
        public static int Node2Controls;
        public static int Node3Controls;
        public static int FakeNode1Controls;
        public static int ResultColor1;
        public static int ResultColor2;
        public static int ResultColor3;
        public static int ResultColor4;
        public static int Controls;
        public static int RNG;
        public static int workout;
        public static int Timer;


        /// <summary>
        /// Tick runs OnTick each frame, and Aborted runs OnShutdown when the script is stopped.
        /// </summary>
        public Voltlab() {
            Tick += OnTick;
            Aborted += OnShutdown;
        }

        /// <summary>
        /// Only stores the three values; nothing here checks or clamps them.
        /// </summary>
        public static void SetVoltage(int value1, int value2, int value3)
        {
            Target1 = value1;
            Target2 = value2;
            Target3 = value3;
        }

        public static void SetLeft(int value1, int value2, int value3)
        {
            Left1 = value1;
            Left2 = value2;
            Left3 = value3;
        }

        /// <summary>
        /// No bounds are applied, so x can go below zero, and TotalNumber stays stale until
        /// WorkOutTotal runs again.
        /// </summary>
        public static void TakeVoltage(int value)
        {
            x = x - value;
        }

        public static void AddVoltage(int value)
        {
            x = x + value;
        }

        public static void WorkOutTotal()
        {
            // For example, x = 12 and y = 7 gives 19, shown as "019"; PadLeft only adds leading
            // zeros, so 1234 stays "1234".
            TotalNumber = (x + y);
            TotalNumberString = TotalNumber.ToString().PadLeft(3, '0');
        }

        /// <summary>
        /// RNG selects which fixed total counts as a match. Any RNG outside 1 to 3 leaves the
        /// colours from the last call unchanged.
        /// </summary>
        public static void ColorController()
        {
            if (RNG == 1)
            {
                // Below the target the colour is white, above it 231, 99, 99, and exactly on it
                // 88, 204, 102; the fourth component is 255 in every case. With RNG 1, a total of
                // 30 gives white and 32 gives 231, 99, 99.
                if (TotalNumber < 31)
                {
                    ResultColor1 = 255;
                    ResultColor2 = 255;
                    ResultColor3 = 255;
                    ResultColor4 = 255;

                }
                if (TotalNumber > 31)
                {
                    ResultColor1 = 231;
                    ResultColor2 = 99;
                    ResultColor3 = 99;
                    ResultColor4 = 255;
                }
                if (TotalNumber == 31)
                {
                    ResultColor1 = 88;
                    ResultColor2 = 204;
                    ResultColor3 = 102;
                    ResultColor4 = 255;
                }
            }

            if (RNG == 2)
            {
                if (TotalNumber < 96)
                {
                    ResultColor1 = 255;
                    ResultColor2 = 255;
                    ResultColor3 = 255;
                    ResultColor4 = 255;

                }
                if (TotalNumber > 96)
                {
                    ResultColor1 = 231;
                    ResultColor2 = 99;
                    ResultColor3 = 99;
                    ResultColor4 = 255;
                }
                if (TotalNumber == 96)
                {
                    ResultColor1 = 88;
                    ResultColor2 = 204;
                    ResultColor3 = 102;
                    ResultColor4 = 255;
                }
            }

            if (RNG == 3)
            {
                // With RNG 3, a total of 20 exceeds 19 and gives 231, 99, 99, while exactly 19
                // gives 88, 204, 102.
                if (TotalNumber < 19)
                {
                    ResultColor1 = 255;
                    ResultColor2 = 255;
                    ResultColor3 = 255;
                    ResultColor4 = 255;

                }
                if (TotalNumber > 19)
                {
                    ResultColor1 = 231;
                    ResultColor2 = 99;
                    ResultColor3 = 99;
                    ResultColor4 = 255;
                }
                if (TotalNumber == 19)
                {
                    ResultColor1 = 88;
                    ResultColor2 = 204;
                    ResultColor3 = 102;
                    ResultColor4 = 255;
                }
            }
        }

        public static void SetTimer(int time)
        {
            // Stores an absolute deadline in game-time milliseconds: at GameTime 50000,
            // SetTimer(3000) sets Timer to 53000.
            Timer = Game.GameTime + time;
            
        }

    }

}
