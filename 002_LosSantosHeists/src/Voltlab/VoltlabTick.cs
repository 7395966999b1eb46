using System;
using GTA;
using GTA.Native;
using GTA.UI;

namespace Voltlab
{
    partial class Voltlab : Script
    {
        /// <summary>
        /// Set by Anims (with VoltlabSwitch = 0) to start the hack, and cleared by it once the exit
        /// clip has played. Nothing is drawn or read while it is false.
        /// </summary>
        public static bool Active;

        /// <summary>
        /// The hack's state: 0 sets up a new run, 1 is the wiring screen, 4 means the timer ran out
        /// and 5 means the total met the target. -1 is idle. Anims waits for 4 or 5.
        /// </summary>
        public static int VoltlabSwitch = -1;

        /// <summary>
        /// Three left nodes (Left1..3) are wired in order, one each, to the three multiplier nodes
        /// on the right: node 1 is x1, node 2 is x2, node 3 is x10, and each node takes one wire.
        /// CurrentNode is the left node being wired (4 once all are), SelectedNode the highlighted
        /// multiplier node. FrontendUp/FrontendDown move SelectedNode (1 to 3, no wrap, it stays
        /// put after a wire), FrontendAccept wires CurrentNode to it and FrontendCancel takes the
        /// last wire back. x holds the wired products, y the product the cursor would add, so the
        /// total previews the next wire. With all three wired, a total equal to the variant's
        /// target ends the run with 5; the deadline passing ends it with 4.
        /// </summary>
        void OnTick(object sender, EventArgs e)
        {
            if (!Active)
            {
                // Intro marks a run that was set up, so the cleanup runs once per run.
                if (Intro == 1) { OnShutdown(this, EventArgs.Empty); }
                return;
            }

            int Mult(int node) => node == 1 ? 1 : node == 2 ? 2 : node == 3 ? 10 : 0;
            int LeftOf(int node) => node == 1 ? Left1 : node == 2 ? Left2 : node == 3 ? Left3 : 0;
            bool Taken(int node) => node == Node1Controls || node == Node2Controls || node == Node3Controls;
            void Rect(float px, float py, float w, float h, int r, int g, int b, int a)
            {
                Function.Call(Hash.DRAW_RECT, px, py, w, h, r, g, b, a, false);
            }
            void Text(string s, float px, float py, float scale, int r, int g, int b, int a)
            {
                Function.Call(Hash.SET_TEXT_FONT, 4);
                Function.Call(Hash.SET_TEXT_SCALE, scale, scale);
                Function.Call(Hash.SET_TEXT_COLOUR, r, g, b, a);
                Function.Call(Hash.SET_TEXT_CENTRE, true);
                Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING");
                Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, s);
                Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, px, py, 0);
            }

            if (VoltlabSwitch == 0)
            {
                // A variant already set (1 to 3) is kept; Intro's cleanup puts RNG back to 0, so
                // each run in the game picks a new one.
                if (RNG < 1 || RNG > 3) { RNG = new Random().Next(1, 4); }
                SetVoltage(31, 96, 19);
                // Each variant has exactly one wiring that meets its target:
                // 1: 2x10 + 3x2 + 5x1 = 31, 2: 6x1 + 8x10 + 5x2 = 96, 3: 2x2 + 1x10 + 5x1 = 19.
                if (RNG == 1) { SetLeft(2, 3, 5); }
                if (RNG == 2) { SetLeft(6, 8, 5); }
                if (RNG == 3) { SetLeft(2, 1, 5); }
                x = 0; y = 0;
                CurrentNode = 1; SelectedNode = 1;
                Node1Controls = 0; Node2Controls = 0; Node3Controls = 0;
                FakeResult1 = 0; FakeResult2 = 0; FakeResult3 = 0;
                SetTimer(30000);
                Intro = 1; Outro = 0; Failed = 0;
                Controls = 1; workout = 1;
                Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Hack_Start", "DLC_HEIST_BIOLAB_PREP_HACKING_SOUNDS", true);
                // Falls through to state 1 in the same tick, so no press is lost.
                VoltlabSwitch = 1;
            }

            int target = RNG == 1 ? Target1 : RNG == 2 ? Target2 : Target3;

            if (VoltlabSwitch == 1)
            {
                if (Controls == 1)
                {
                    if (Game.IsControlJustPressed(GTA.Control.FrontendUp) && SelectedNode > 1)
                    {
                        SelectedNode--; workout = 1;
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_UP_DOWN", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                    }
                    if (Game.IsControlJustPressed(GTA.Control.FrontendDown) && SelectedNode < 3)
                    {
                        SelectedNode++; workout = 1;
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "NAV_UP_DOWN", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                    }
                    if (Game.IsControlJustPressed(GTA.Control.FrontendAccept) && CurrentNode <= 3)
                    {
                        if (Taken(SelectedNode))
                        {
                            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "ERROR", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                        }
                        else
                        {
                            int product = LeftOf(CurrentNode) * Mult(SelectedNode);
                            if (CurrentNode == 1) { Node1Controls = SelectedNode; FakeResult1 = product; }
                            if (CurrentNode == 2) { Node2Controls = SelectedNode; FakeResult2 = product; }
                            if (CurrentNode == 3) { Node3Controls = SelectedNode; FakeResult3 = product; }
                            AddVoltage(product);
                            CurrentNode++; workout = 1;
                            Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "SELECT", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                        }
                    }
                    if (Game.IsControlJustPressed(GTA.Control.FrontendCancel) && CurrentNode > 1)
                    {
                        CurrentNode--;
                        if (CurrentNode == 1) { TakeVoltage(FakeResult1); FakeResult1 = 0; Node1Controls = 0; }
                        if (CurrentNode == 2) { TakeVoltage(FakeResult2); FakeResult2 = 0; Node2Controls = 0; }
                        if (CurrentNode == 3) { TakeVoltage(FakeResult3); FakeResult3 = 0; Node3Controls = 0; }
                        workout = 1;
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "BACK", "HUD_FRONTEND_DEFAULT_SOUNDSET", true);
                    }
                }

                if (workout == 1)
                {
                    // y previews the wire the cursor would make; it is 0 on a taken node and once
                    // every left node is wired.
                    y = (CurrentNode <= 3 && !Taken(SelectedNode)) ? LeftOf(CurrentNode) * Mult(SelectedNode) : 0;
                    WorkOutTotal();
                    ColorController();
                    workout = 0;
                    if (CurrentNode > 3 && TotalNumber != target)
                    {
                        Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Hack_Failed", "DLC_HEIST_BIOLAB_PREP_HACKING_SOUNDS", true);
                    }
                }

                if (CurrentNode > 3 && TotalNumber == target)
                {
                    Controls = 0; Outro = Game.GameTime + 1500;
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Hack_Success", "DLC_HEIST_BIOLAB_PREP_HACKING_SOUNDS", true);
                    VoltlabSwitch = 5;
                }
                else if (Game.GameTime > Timer)
                {
                    Controls = 0; Failed = Game.GameTime + 1500;
                    Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Hack_Failed", "DLC_HEIST_BIOLAB_PREP_HACKING_SOUNDS", true);
                    VoltlabSwitch = 4;
                }
            }

            // The screen stays up while wiring, and for 1.5 s on the result while Anims starts the
            // exit clip.
            bool draw = VoltlabSwitch == 1 || (VoltlabSwitch == 5 && Game.GameTime < Outro) || (VoltlabSwitch == 4 && Game.GameTime < Failed);
            if (!draw) { return; }

            // Bars 1 to 3 are the left nodes, 4 to 6 the multiplier nodes: green once wired, white
            // on the left node being wired and the highlighted node, grey otherwise. The alpha is
            // full on those two and dimmed on the rest.
            int[] wired = { Node1Controls, Node2Controls, Node3Controls };
            for (int i = 1; i <= 6; i++)
            {
                bool isLeft = i <= 3;
                int node = isLeft ? i : i - 3;
                bool done = isLeft ? wired[node - 1] != 0 : Taken(node);
                bool hot = VoltlabSwitch == 1 && (isLeft ? node == CurrentNode : node == SelectedNode);
                int c1 = done ? 82 : hot ? 255 : 120;
                int c2 = done ? 179 : hot ? 255 : 120;
                int c3 = done ? 125 : hot ? 255 : 120;
                int a = hot ? 255 : 140;
                if (i == 1) { Bar1 = a; Bar1Color1 = c1; Bar1Color2 = c2; Bar1Color3 = c3; }
                if (i == 2) { Bar2 = a; Bar2Color1 = c1; Bar2Color2 = c2; Bar2Color3 = c3; }
                if (i == 3) { Bar3 = a; Bar3Color1 = c1; Bar3Color2 = c2; Bar3Color3 = c3; }
                if (i == 4) { Bar4 = a; Bar4Color1 = c1; Bar4Color2 = c2; Bar4Color3 = c3; }
                if (i == 5) { Bar5 = a; Bar5Color1 = c1; Bar5Color2 = c2; Bar5Color3 = c3; }
                if (i == 6) { Bar6 = a; Bar6Color1 = c1; Bar6Color2 = c2; Bar6Color3 = c3; }
            }

            Rect(0.5f, 0.5f, 0.36f, 0.48f, 12, 22, 18, 230);
            Text("TARGET " + target.ToString().PadLeft(3, '0'), 0.5f, 0.28f, 0.5f, 255, 255, 255, 255);
            Text(TotalNumberString, 0.5f, 0.32f, 0.9f, ResultColor1, ResultColor2, ResultColor3, ResultColor4);

            float row1 = 0.45f, row2 = 0.54f, row3 = 0.63f;
            Rect(0.40f, row1, 0.05f, 0.06f, Bar1Color1, Bar1Color2, Bar1Color3, Bar1);
            Rect(0.40f, row2, 0.05f, 0.06f, Bar2Color1, Bar2Color2, Bar2Color3, Bar2);
            Rect(0.40f, row3, 0.05f, 0.06f, Bar3Color1, Bar3Color2, Bar3Color3, Bar3);
            Rect(0.60f, row1, 0.05f, 0.06f, Bar4Color1, Bar4Color2, Bar4Color3, Bar4);
            Rect(0.60f, row2, 0.05f, 0.06f, Bar5Color1, Bar5Color2, Bar5Color3, Bar5);
            Rect(0.60f, row3, 0.05f, 0.06f, Bar6Color1, Bar6Color2, Bar6Color3, Bar6);
            Text(Left1.ToString(), 0.40f, row1 - 0.02f, 0.5f, 0, 0, 0, 255);
            Text(Left2.ToString(), 0.40f, row2 - 0.02f, 0.5f, 0, 0, 0, 255);
            Text(Left3.ToString(), 0.40f, row3 - 0.02f, 0.5f, 0, 0, 0, 255);
            Text("x1", 0.60f, row1 - 0.02f, 0.5f, 0, 0, 0, 255);
            Text("x2", 0.60f, row2 - 0.02f, 0.5f, 0, 0, 0, 255);
            Text("x10", 0.60f, row3 - 0.02f, 0.5f, 0, 0, 0, 255);
            // The middle column names each left node's wire: its multiplier and product.
            if (Node1Controls != 0) { Text("x" + Mult(Node1Controls) + " = " + FakeResult1, 0.5f, row1 - 0.02f, 0.4f, 82, 179, 125, 255); }
            if (Node2Controls != 0) { Text("x" + Mult(Node2Controls) + " = " + FakeResult2, 0.5f, row2 - 0.02f, 0.4f, 82, 179, 125, 255); }
            if (Node3Controls != 0) { Text("x" + Mult(Node3Controls) + " = " + FakeResult3, 0.5f, row3 - 0.02f, 0.4f, 82, 179, 125, 255); }

            if (VoltlabSwitch == 1)
            {
                int left = Math.Max(0, Timer - Game.GameTime) / 1000;
                Text("00:" + left.ToString().PadLeft(2, '0'), 0.5f, 0.68f, 0.45f, 255, 255, 255, 255);
                Screen.ShowHelpTextThisFrame("~INPUT_FRONTEND_UP~ ~INPUT_FRONTEND_DOWN~ pick a multiplier.~n~~INPUT_FRONTEND_ACCEPT~ connect the lit node. ~INPUT_FRONTEND_CANCEL~ undo the last wire.~n~Match the target voltage.", false);
            }
            else
            {
                Text(VoltlabSwitch == 5 ? "CONNECTED" : "FAILED", 0.5f, 0.68f, 0.5f, VoltlabSwitch == 5 ? 88 : 231, VoltlabSwitch == 5 ? 204 : 99, VoltlabSwitch == 5 ? 102 : 99, 255);
            }
        }

        /// <summary>
        /// Ends a run: used by OnTick once Active goes false, and when the script is aborted. The
        /// screen is only drawn per frame and the sounds are one-shots, so putting the state back
        /// to idle is all there is to undo. RNG goes back to 0 so the next run picks a variant.
        /// </summary>
        void OnShutdown(object sender, EventArgs e)
        {
            Active = false;
            VoltlabSwitch = -1;
            Intro = 0; Controls = 0; workout = 0;
            RNG = 0;
            x = 0; y = 0;
            CurrentNode = 0; SelectedNode = 0;
            Node1Controls = 0; Node2Controls = 0; Node3Controls = 0;
            FakeResult1 = 0; FakeResult2 = 0; FakeResult3 = 0;
            WorkOutTotal();
        }
    }
}
