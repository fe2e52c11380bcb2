/*
 * Static helpers over game natives. They draw in pixel units converted to screen fractions, set up
 * text, and keep a label-text store spread over Globals.GXTTables by the low byte of each hash.
 * They also load embedded resources, write a debug log, and use trigonometry to find points in
 * front of an entity or the gameplay camera. LoadGXTLabels fills the label store from the embedded
 * gxtLabels.txt, and GetGXTTextFromLabel reads it back. The drawing helpers use ScreenResolution,
 * which asks the game for the active resolution on each call.
 */
using System;
using System.IO;
using GTA;
using GTA.Native;
using GTA.Math;

namespace ValvoDor
{
    public static class Utils //auxillary methods
    {
        /// <summary>
        /// Records the message only while Globals.ActiveMenu is enabled; otherwise the call does
        /// nothing. EndTick is the tick count at which the message expires, e.g. now + 2500 ms by
        /// default.
        /// </summary>
        public static void PrintString(string text, int ms = 2500)
        {
            if (Globals.ActiveMenu.Enabled)
            {
                Globals.PrintStringInfo.Text = text;
                Globals.PrintStringInfo.EndTick = Environment.TickCount + ms;
                Globals.PrintStringInfo.Enabled = true;
            }
        }

        public static Vector2 ScreenResolution
        {
            get
            {
                int width = 0; int height = 0; 
                unsafe
                {
                    // The native writes width and height through pointers, hence the unsafe block
                    // and the locals that start at 0.
                    Function.Call(Hash.GET_ACTIVE_SCREEN_RESOLUTION, &width, &height);
                }
                return new Vector2{ X = width, Y = height }; 
            }
        }

        public static RGBA GetHudColor(int index)
        {
            int red = 0, green = 0, blue = 0, alpha = 0;
            unsafe
            {
                Function.Call(Hash.GET_HUD_COLOUR, index, &red, &green, &blue, &alpha);
            }

            return new RGBA(red, green, blue, alpha);
        }

        public static void DrawRect(float x, float y, float width, float height, RGBA rgba)
        {
            // Inputs are in pixels. Dividing by the resolution gives the 0-1 screen fractions that
            // DRAW_RECT takes, with x and y as the rectangle's centre. For example, x 635 on a
            // 1270-pixel-wide screen becomes 0.5.
            Vector2 screenRes = Utils.ScreenResolution;

            x /= screenRes.X;
            y /= screenRes.Y;
            width /= screenRes.X;
            height /= screenRes.Y;

            Function.Call(Hash.DRAW_RECT, x, y, width, height, rgba.Red, rgba.Green, rgba.Blue, rgba.Alpha);
        }

        /// <summary>
        /// Only starts a text command. The caller must follow it with END_TEXT_COMMAND_DISPLAY_TEXT
        /// and a position for anything to be drawn, as the on-screen keyboard does.
        /// </summary>
        public static void SetUpTextDraw(string text, int font, float scaleX, float scaleY, RGBA rgba, float wrapX, float wrapY, bool centre, bool outline, char[] dropShadow, char[] textEdge)
        {
            Function.Call(Hash.BEGIN_TEXT_COMMAND_DISPLAY_TEXT, "STRING"); // this native acts as an container. Every next native call until the next call of this native will return a text
            Function.Call(Hash.ADD_TEXT_COMPONENT_SUBSTRING_PLAYER_NAME, text);
            Function.Call(Hash.SET_TEXT_FONT, font);
            Function.Call(Hash.SET_TEXT_SCALE, scaleX, scaleY);
            if (outline == true)
                Function.Call(Hash.SET_TEXT_OUTLINE); //the outline call is seperated because theres no parameter to tell if outline is true or false. 

            Function.Call(Hash.SET_TEXT_COLOUR, rgba.Red, rgba.Green, rgba.Blue, rgba.Alpha);
            Function.Call(Hash.SET_TEXT_WRAP, wrapX, wrapY);
            Function.Call(Hash.SET_TEXT_CENTRE, centre); // for clarification: even if False is specified, it will effect some kind of margin on the left, but wont change anything on the right side.
            // dropShadow and textEdge need at least five elements each; each char is cast to its
            // integer code and passed as a native argument.
            Function.Call(Hash.SET_TEXT_DROP_SHADOW, (int)dropShadow[0], (int)dropShadow[1], (int)dropShadow[2], (int)dropShadow[3], (int)dropShadow[4]);
            Function.Call(Hash.SET_TEXT_EDGE, (int)textEdge[0], (int)textEdge[1], (int)textEdge[2], (int)textEdge[3], (int)textEdge[4]);
        }


        public static string GetGXTTextFromLabel(string label)
        {
            int hash = Function.Call<int>(Hash.GET_HASH_KEY, label);
            return GetGXTTextFromLabel(hash);
        }

        public static string GetGXTTextFromLabel(int hash)
        {
            // GetLabel leaves result untouched when the chain lacks the hash, so "NO_LABEL" is
            // returned in that case.
            string result = "NO_LABEL";
            // The low 8 bits pick the chain, e.g. hash 0x12345678 uses index 0x78 (120). A
            // negative hash still gives an index from 0 to 255.
            Globals.GXTTables[hash & 0xFF].GetLabel(hash, ref result);
            return result;
        }

        public static void AddGXTLabel(string labelName, string labelData)
        {
            int hash = Function.Call<int>(Hash.GET_HASH_KEY, labelName);
            // Adding uses the same mask as lookup, so a label is stored in the chain that its
            // lookup searches.
            Globals.GXTTables[hash & 0xFF].AddData(labelName, labelData);
        }

        public static void AddGXTLabel(int hash, string labelData)
        {
            Globals.GXTTables[hash & 0xFF].AddData(hash, labelData);
        }

        public static Stream GetResourceAsStream(string resName)
        {
            // The name gets a fixed prefix, e.g. "gxtLabels.txt" becomes
            // "ValvoDor.Resources.gxtLabels.txt"; a missing resource gives null.
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("ValvoDor.Resources.{0}", resName));
        }

        /// <summary>
        /// Reads the embedded label file line by line in the same "label = text" layout that
        /// SetupFile uses, skipping blank lines and '#' lines.
        /// </summary>
        public static void LoadGXTLabels()
        {
            Stream strIn = Utils.GetResourceAsStream("gxtLabels.txt");
            using StreamReader rIn = new StreamReader(strIn);

            int currentLine = 0;
            while (!rIn.EndOfStream)
            {
                currentLine++;
                string tmpStr = rIn.ReadLine();
                if (tmpStr == null || tmpStr == "" || tmpStr.StartsWith("#"))
                    continue;

                try
                {
                    int seperatePos = tmpStr.IndexOf('=');
                    string label = tmpStr.Substring(0, seperatePos - 1);
                    string data = tmpStr.Substring(seperatePos + 2);

                    // Labels written as hex hashes are stored directly. HexNumber parsing turns
                    // eight-digit values with the top bit set into negative ints, which matches
                    // the signed hashes that GET_HASH_KEY returns.
                    if (label.StartsWith("0x"))
                    {
                        int labelHash = int.Parse(label.Substring(2), System.Globalization.NumberStyles.HexNumber);
                        Utils.AddGXTLabel(labelHash, data);
                    }
                    else
                    {
                        Utils.AddGXTLabel(label, data);
                    }
                }
                catch
                {
                    // A failure on any line, such as a missing '=' or bad hex, is rethrown with
                    // only the 1-based line number as its message, pointing at the line in
                    // gxtLabels.txt.
                    throw new Exception(currentLine.ToString());
                }

            }
        }

        public static Vector2Float GetTextureDimensions(string dict, string texture)
        {
            // The native returns pixel width and height in X and Y; each is divided by the
            // resolution to give screen fractions, as in DrawRect.
            Vector3 result = Function.Call<Vector3>(Hash.GET_TEXTURE_RESOLUTION, dict, texture);

            return new Vector2Float(result.X / Utils.ScreenResolution.X, result.Y / Utils.ScreenResolution.Y);
        }

        /// <summary>
        /// Appends to an existing ScriptHookVDotNet.log. FileMode.Open throws if the file is
        /// absent, and seeking to the end keeps the earlier content.
        /// </summary>
        public static void Log(string text)
        {
            //used only for debugging
            Stream strOut = File.Open("ScriptHookVDotNet.log", FileMode.Open);
            StreamWriter tOut = new StreamWriter(strOut);
            tOut.BaseStream.Seek(0, SeekOrigin.End);
            tOut.WriteLine(string.Format("CALVINOApp: {0}", text));
            tOut.Flush();
            tOut.Close();
        }

        /// <summary>
        /// Finds the point ahead of the entity from its heading in degrees. The heading turns
        /// counter-clockwise from +Y, so forward is (-sin h, cos h), written here as Sin(-h) and
        /// Cos(-h). For example, heading 90 with distance 5 moves X by -5, leaves Y unchanged and
        /// keeps Z.
        /// </summary>
        public static Vector3 GetCoordsInfrontOfEntityWithDistance(int entity, float distance)
        {
            Vector3 coords = Function.Call<Vector3>(Hash.GET_ENTITY_COORDS, entity, 0);
            float heading = Function.Call<float>(Hash.GET_ENTITY_HEADING, entity);
            heading = DegreesToRadians(heading);

            return new Vector3(
                    coords.X + distance * Sin((-1f) * heading),
                    coords.Y + distance * Cos((-1f) * heading),
                    coords.Z
                );
        }

        //get the coords infront of camera with the range. parameter includePedDistance for distance between camera and player considered, statically: 2, dynamic: get.
        public static Vector3 GetCoordsInfrontOfCamera(float range, bool includePedDistance)
        {
            // Rotation order 2 gives pitch in X and yaw in Z, both in degrees. Only X is converted
            // here; Z is converted inline below.
            Vector3 camCoords = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_COORD);
            Vector3 gCamRot = Function.Call<Vector3>(Hash.GET_GAMEPLAY_CAM_ROT, 2);
            gCamRot.X = DegreesToRadians(gCamRot.X);

	        // Adds the straight-line distance from the camera to the player, so the point lies
	        // about range beyond the player instead of beyond the camera.
	        if (includePedDistance)
	        {
                int pid = Function.Call<int>(Hash.PLAYER_PED_ID);
                range += Extensions.MathExtensions.Distance(camCoords, Function.Call<Vector3>(Hash.GET_ENTITY_COORDS, pid, 0));
	        }

	        // Pitch splits range into a horizontal part and a height part, and yaw then spreads
	        // the horizontal part over X and Y as the entity heading does above. For example,
	        // pitch 0 and yaw 0 give (camX, camY + range, camZ), while pitch 90 gives a point
	        // range straight up.
	        float horizontalRange = range * Cos(gCamRot.X);

            return new Vector3(
	        	        camCoords.X + horizontalRange * Sin(DegreesToRadians(gCamRot.Z) * -1),
	        	        camCoords.Y + horizontalRange * Cos(DegreesToRadians(gCamRot.Z) * -1),
                        camCoords.Z + range * Sin(gCamRot.X)
	                );
        }

        /* Trigonometry is fun :D */
        public static Func<double, float> Tan = delegate(double angleR) { return (float)Math.Tan(angleR); };
        /// <summary>
        /// Tan, Cos and Sin take radians as a double and return a float; DegreesToRadians takes
        /// degrees instead, e.g. 180 gives about 3.14159.
        /// </summary>
        public static Func<double, float> Cos = delegate(double angleR) { return (float)Math.Cos(angleR); };
        public static Func<double, float> Sin = delegate(double angleR) { return (float)Math.Sin(angleR); };
        public static Func<double, float> DegreesToRadians = delegate(double angleR) { return (float)(angleR * Math.PI / 180.0);}; 


    }
}
