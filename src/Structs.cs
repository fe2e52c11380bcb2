/*
 * Helper types for a GTA script: a keyboard reader that reports key releases, a blocking on-screen
 * text prompt, a model request that loads over several ticks, a ped handle wrapper, chained
 * fixed-size label buckets, a sectioned setup file parser and small value types. The on-screen
 * prompt reads keys through the shared Globals.KeyBoard instance and draws through Utils. It waits
 * one frame per loop with Script.Wait(0), so it has to run on a script thread. PKeyBoard and
 * RequestCreator keep state between calls, so their results depend on being polled every tick.
 * Utils places HashTableData chains in Globals.GXTTables, choosing the bucket from the low byte of
 * a label hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using GTA.Native;
using GTA;
using GTA.Math;

namespace ValvoDor
{
    public class Structs
    {
        /// <summary>
        /// Turns the live key state from System.Windows.Input.Keyboard into release events by
        /// remembering, for each key, the state seen at the previous check. The array is indexed by
        /// the Key enum's integer value. A key's remembered state changes only when WasKeyPressed,
        /// directly or through GetKeyCombo, is called for that key, so callers poll each key they
        /// care about once per tick.
        /// </summary>
        public class PKeyBoard  
        {
            //boolean array containing 254 keys
            bool[] _lastKeyPressedStates = new bool[255];

            //get key press check method
            private bool GetKeyPressCheck(Key ky)
            {
                //if the key (ky) is in the list of pressed keys
                bool state = Keyboard.IsKeyDown(ky);

                // A press is reported on the falling edge: the key was down at the last check and
                // is up now. Holding a key gives false until it is let go, and each release gives
                // true once. Both branches store the current state for the next call.
                if (_lastKeyPressedStates[(int)ky] == true && state == false)
                    {
                        //update the last key press status
                        _lastKeyPressedStates[(int)ky] = state;
                        //return true
                        return true;
                    }
                else
                    {
                        //update the last key press status
                        _lastKeyPressedStates[(int)ky] = state;
                        Console.WriteLine((int)ky);
                        return false;
                }	
            }

            //get method if two keys have been pressed (keycombo)
            public bool GetKeyCombo(Key ky1, Key ky2)
                {
                    //has any key in the keycombo been pressed
                    if (this.IsKeyDown(ky1) == true && this.WasKeyPressed(ky2) == true)
                        return true;
                    else
                        return false;
                }

            //function if a key was pressed
            public bool WasKeyPressed(Key ky)
            {
                // Each call uses up the edge, so if two callers poll the same key in one tick,
                // only the first sees true.
                return GetKeyPressCheck(ky);
            }

            //function if a key is being pressed at the current time - could also be named is keydown
            public bool IsKeyDown(Key ky)
            {
                // Reads the live state and leaves the remembered states alone. GetKeyCombo checks
                // the held key first, and because of && it reads and updates the second key's edge
                // only while the first key is down.
                return Keyboard.IsKeyDown(ky);
            }
        }

        /// <summary>
        /// Holds a pending message. Utils.PrintString sets Text, sets EndTick to
        /// Environment.TickCount plus the display time, and sets Enabled. The constructor starts
        /// disabled with an end tick that is already current.
        /// </summary>
        public class PrintStringInformation
            {
                public PrintStringInformation()
                {
                    this.Enabled = false;
                    this.Text = string.Empty;
                    this.EndTick = System.Environment.TickCount;
                }

                public bool Enabled { get; set; }
                public string Text { get; set; }
                public int EndTick { get; set; }
            }

        /// <summary>
        /// Blocking text prompt. GetInput stores the settings and runs StartInput, which loops one
        /// frame at a time until Enter is released, editing Text and redrawing the box each frame.
        /// While editing, Text ends with a '|' caret, so the typed length is Text.Length - 1.
        /// </summary>
        public class OnScreenKeyBoard
        {
            public bool Visible { get; set; }
            public int MaxLen { get; set; }
            public string Text { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// These callbacks run once per frame inside the input loop, so other per-frame work
            /// can go on while the prompt blocks the script.
            /// </summary>
            private Action[] Executes;

            private void StartInput()
            {
                this.Visible = true;
                // Adds the caret; each edit below strips it and puts it back at the end.
                this.Text += "|";

                // Enter counts on release, through Globals.KeyBoard's edge detection, so the
                // prompt closes on the frame the key goes up.
                while (!Globals.KeyBoard.WasKeyPressed(Key.Return))   //enter input
                {
                    //execute methods
                    if (Executes != null && Executes.Length > 0)    
                    {
                        for (int i = 0; i < Executes.Length; i++)
                        {
                            Executes[i]();
                        }
                    }

                    //backspace text input removes last char
                    if (Globals.KeyBoard.WasKeyPressed(Key.Back) && Text.Length > 1)   
                    {
                        // Removes the last typed character together with the caret, then puts the
                        // caret back: "ab|" becomes "a" and then "a|". The Length > 1 guard stops
                        // a lone "|" from being cut.
                        Text = Text.Remove(Text.Length - 2, 2);
                        Text += "|";
                    }
                    // New characters are accepted only while the typed text, not counting the
                    // caret, is shorter than MaxLen. With MaxLen 3, "abc|" gives 3 < 3, which is
                    // false, so typing stops while backspace still works.
                    if (Text.Length - 1 < MaxLen)   //checks if input <= max length
                    {
                        // Holding Left Shift while minus is released inserts an underscore before
                        // the caret.
                        if (Globals.KeyBoard.GetKeyCombo(Key.LeftShift, Key.OemMinus))
                        {
                            Text = Text.Remove(Text.Length - 1, 1);
                            Text += "_|";
                        }
                        for (int i = 0; i < 256; i++)
                        {
                            // Virtual-key codes 65-90 are A-Z, 48-57 are 0-9 and 32 is space. For
                            // these the code equals the ASCII value, so casting i to char gives
                            // the character. Letters always come out uppercase because Shift is
                            // not checked here.
                            if ((i >= 65 && i <= 90) || (i >= 48 && i <= 57) || i == 32) //range text input (only shows for ascii)
                            {
                                // Maps the virtual-key code to the WPF Key that PKeyBoard uses,
                                // then checks it for a release.
                                if (Globals.KeyBoard.WasKeyPressed(KeyInterop.KeyFromVirtualKey(i)))
                                {
                                    // Inserts the character before the caret, e.g. "ab|" plus 'C'
                                    // becomes "abC|".
                                    Text = Text.Remove(Text.Length - 1, 1);
                                    Text += string.Format("{0}|", (Char)i);
                                }
                            }

                        }
                    }
                    RGBA bgRGBA = new RGBA(0, 0, 0, 180);
                    RGBA boxRGBA = new RGBA(0, 0, 0, 225);
                    RGBA formRGBA = new RGBA(255, 255, 255, 190);

                    Vector2 resolution = Utils.ScreenResolution;

                    // Positions and sizes are in pixels and x, y are rectangle centres. DrawRect
                    // divides them by the active resolution, so the box keeps the same pixel size
                    // on any resolution.
                    Utils.DrawRect(635f, (315f), 650f, (80f), bgRGBA); // menu container    
                    Utils.DrawRect(635f, (277f), 650f, (4f), boxRGBA); // header box    
                    Utils.DrawRect(635f, (353f), 650f, (4f), boxRGBA); // footer box    
                    Utils.DrawRect(312f, (315f), 4f, (80f), boxRGBA); // left box    
                    Utils.DrawRect(958f, (315f), 4f, (80f), boxRGBA); // right box    
                    Utils.DrawRect(635f, (306f), 638f, (4f), boxRGBA); // first divider    
                    Utils.DrawRect(635f, (336f), 638f, (4f), boxRGBA); // second divider    
                    Utils.DrawRect(318f, (321f), 4f, (26f), boxRGBA); // left divider envelope    
                    Utils.DrawRect(952f, (321f), 4f, (26f), boxRGBA); // right divider envelope
                    //input text
                    Utils.SetUpTextDraw(Text, 15, 0.46f, 0.46f, formRGBA, 0f, 1f, false, false, new char[5], new char[5]);
                    // END_TEXT_COMMAND_DISPLAY_TEXT finishes the text set up by SetUpTextDraw and
                    // takes screen fractions, so the pixel position is divided by the resolution
                    // here.
                    Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, (321f / resolution.X), (307f / resolution.Y));
                    
                    Utils.SetUpTextDraw(Title, 15, 0.5f, 0.5f, formRGBA, 0f, 1f, false, false, new char[5], new char[5]);
                    Function.Call(Hash.END_TEXT_COMMAND_DISPLAY_TEXT, (322f / resolution.X), (278f / resolution.Y));
                    
                    // Gives control back to the game for one frame; without it the loop would
                    // never let a frame run.
                    Script.Wait(0);

                }

                // Strips the caret so the returned text holds only what was typed.
                Text = Text.Remove(Text.Length - 1, 1);    //remove last character (the '|')
                this.Visible = false;
            }

            //call method for actually entering text (after constructing object)
            public string GetInput(string defaultText, string title, int maxLength, params Action[] executes)
            {
                this.Title = title;
                this.Text = defaultText;
                this.Executes = executes;
                this.MaxLen = maxLength;
                this.StartInput();
                // Returns once Enter is released. Text starts from defaultText, so pressing Enter
                // straight away returns it unchanged.
                return this.Text;
                
            }
        }

        //class to request models without waiting
        public class RequestCreator
        {
            /// <summary>
            /// Hash of the model waiting to load; 0 means idle. A model hash of 0 therefore cannot
            /// be requested, and each request call overwrites any pending hash.
            /// </summary>
            private int RequestModel { get; set; }
            /// <summary>
            /// Set once REQUEST_MODEL has been issued for the current hash, so the native is called
            /// once per request and not on every tick.
            /// </summary>
            private bool ModelRequested { get; set; }
            private Action<int> OnModelLoaded { get; set; }

            public RequestCreator()
            {
                this.ModelRequested = false;
            }

            //callback after model is loaded
            public void SetOnModelLoaded(Action<int> OnLoaded)
            {
                this.OnModelLoaded = OnLoaded;
            }

            //request a vehicle without blocking
            public void RequestVehicle(int VehicleHash)
            {
                this.RequestModel = VehicleHash;
            }

            public void RequestAModel(int hash)
            {
                this.RequestModel = hash;
            }

            public void RequestSprite(string texturedict, string spritename)
            {
            }

            public void RequestPed(int pedHash)
            {
                this.RequestModel = pedHash;
            }

            /// <summary>
            /// Callers check this before a new request, because the single slot would otherwise
            /// replace a pending model.
            /// </summary>
            public bool CanRequest()
            {
                return this.IsRequesting() == false;
            }

            public bool IsRequesting()
            {
                return this.RequestModel != 0;
            }

            /// <summary>
            /// Must be called every tick. The first call issues the request, and later calls poll
            /// HAS_MODEL_LOADED until the model is loaded.
            /// </summary>
            public void UpdateRequest()
            {
                if (this.RequestModel != 0)
                {
                    if (this.ModelRequested == false)
                    {
                        Function.Call(Hash.REQUEST_MODEL, this.RequestModel);
                        this.ModelRequested = true;
                    }
                        
                    if (Function.Call<bool>(Hash.HAS_MODEL_LOADED, this.RequestModel))
                    {
                        int loadedModel = this.RequestModel;
                        // The slot is cleared before the callback runs, so a request the callback
                        // starts is not wiped out afterwards.
                        this.RequestModel = 0;
                        this.ModelRequested = false;
                        if (this.OnModelLoaded != null)
                        {
                            this.OnModelLoaded(loadedModel);
                        }
                    }
                }
            }

            /// <summary>
            /// Unlike the model requests, this blocks: it waits one frame at a time until the
            /// dictionary is loaded, so the calling script pauses until then.
            /// </summary>
            public void LoadTextureDict(string dict)
            {
                Function.Call(Hash.REQUEST_STREAMED_TEXTURE_DICT, dict, 0);

                //didn't loaded completely?
                while (!GTA.Native.Function.Call<bool>(Hash.HAS_STREAMED_TEXTURE_DICT_LOADED, dict))
                {
                    Script.Wait(0);
                }
            }
        }

        /// <summary>
        /// Wraps a ped entity handle with a display name. Every method passes PedHandle straight to
        /// a native, and a new instance starts with handle 0.
        /// </summary>
        public class PedData
        {
            public PedData()
            {
                this.GivenName = string.Empty;
                this.PedHandle = 0;
            }

            public string GivenName { get; set; }
            public int PedHandle { get; set; }

            public bool Exists()
            {
                return GTA.Native.Function.Call<bool>(Hash.DOES_ENTITY_EXIST, this.PedHandle);
            }

            public void SetAsMissionEntity(bool val)
            {
                Function.Call(Hash.SET_ENTITY_AS_MISSION_ENTITY, this.PedHandle, 0, val);
            }

            public bool IsMissionEntity()
            {
                return Function.Call<bool>(Hash.IS_ENTITY_A_MISSION_ENTITY, this.PedHandle);
            }

            public void GiveWeapon(int hash)
            {
                Function.Call(Hash.GIVE_WEAPON_TO_PED, this.PedHandle, hash, true, true, true);
            }

            /// <summary>
            /// Marks the entity as a mission entity first, which is the state DELETE_ENTITY expects
            /// for removing it.
            /// </summary>
            public void Delete()
            {
                if (this.IsMissionEntity() == false)
                {
                    this.SetAsMissionEntity(true);
                }

                // DELETE_ENTITY takes the handle by pointer and can rewrite it, so a local copy is
                // passed and then written back to PedHandle.
                var pedHandle = this.PedHandle;
                unsafe
                {
                    GTA.Native.Function.Call(Hash.DELETE_ENTITY, &pedHandle);
                }
                this.PedHandle = pedHandle;
            }
        }

        /// <summary>
        /// One node of a bucket: seven parallel slots of label name, hash and text, with overflow
        /// chained through NextTable. A slot counts as free while its hash is 0.
        /// </summary>
        public class HashTableData
        {
            public HashTableData NextTable { get; set; }
            public string[] TableStrings { get; set; }
            public string[] DataStrings { get; set; }
            public int[] TableHashes { get; set; }

            public HashTableData()
            {
                this.TableStrings = new string[7];
                this.TableHashes = new int[7];
                this.DataStrings = new string[7];
            }

            /// <summary>
            /// Hashes the label with GET_HASH_KEY and then searches like the hash overload. outText
            /// is left untouched when nothing matches, so callers preset it with a fallback.
            /// </summary>
            public bool GetLabel(string label, ref string outText)
            {
                int hash = Function.Call<int>(Hash.GET_HASH_KEY, label);
                // Contains finds a match and IndexOf finds its first slot. On a miss the search
                // goes down the chain until a node without NextTable returns false.
                if (this.TableHashes.Contains(hash))
                {
                    outText = this.DataStrings[Array.IndexOf(this.TableHashes, hash)];
                    return true;
                }
                else if (this.NextTable != null)
                {
                    return this.NextTable.GetLabel(label, ref outText);
                }

                return false;
            }

            public bool GetLabel(int hash, ref string outText)
            {
                if (this.TableHashes.Contains(hash))
                {
                    outText = this.DataStrings[Array.IndexOf(this.TableHashes, hash)];
                    return true;
                }
                else if (this.NextTable != null)
                {
                    return this.NextTable.GetLabel(hash, ref outText);
                }

                return false;
            }

            /// <summary>
            /// Duplicates are not checked: adding the same label again takes a new slot, and
            /// lookups return the earlier one because they stop at the first match.
            /// </summary>
            public void AddData(string labelName, string data)
            {
                int index = this.GetNextAvailableIndex();
                // -1 means all seven slots are taken, so the entry goes to the next node, which is
                // created on the first overflow. For example, the eighth add to an empty node
                // lands in slot 0 of a new NextTable.
                if (index == -1)
                {
                    this.NextTable = this.NextTable ?? new HashTableData();
                    this.NextTable.AddData(labelName, data);
                    return;
                }

                this.DataStrings[index] = data;
                this.TableStrings[index] = labelName;
                this.TableHashes[index] = Function.Call<int>(Hash.GET_HASH_KEY, labelName);
            }

            public void AddData(int labelHash, string data)
            {
                int index = this.GetNextAvailableIndex();
                if (index == -1)
                {
                    this.NextTable = this.NextTable ?? new HashTableData();
                    this.NextTable.AddData(labelHash, data);
                    return;
                }

                this.DataStrings[index] = data;
                this.TableHashes[index] = labelHash;
                // Entries added by hash keep an empty name, since only the hash is known.
                this.TableStrings[index] = string.Empty;
            }

            public int GetNextAvailableIndex()
            {
                for (int i = 0; i < this.TableHashes.Length; i++)
                {
                    // 0 marks a free slot, so a stored hash of 0 would be reused by the next add.
                    if (this.TableHashes[i] == 0)
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Parses a sectioned text format into lists of name/data entries keyed by section name.
        /// Blank lines and lines starting with '#' are skipped, a line starting with '.' opens a
        /// section, and other lines are entries written as "name = data".
        /// </summary>
        public class SetupFile
        {
            Dictionary<string, List<SetupFileEntry>> Entries { get; set; }
            
            //returns the first entry with this exact name
            public string GetDataByName(string section, string name)
            {
                // An unknown section throws KeyNotFoundException from the dictionary indexer; an
                // unknown name in a known section returns "NO_ENTRY".
                foreach (SetupFileEntry entry in this.Entries[section])
                {
                    if (entry.Name == name)
                        return entry.Data;
                }

                return "NO_ENTRY";
            }
            
            //returns the first entry with this exact name
            public SetupFileEntry GetEntryByName(string section, string name)
            {
                foreach (SetupFileEntry entry in this.Entries[section])
                {
                    if (entry.Name == name)
                        return entry;
                }

                // Returns null when no entry in the section has this name.
                return null;
            }
        
            public SetupFile()
            {
                this.Entries = new Dictionary<string, List<SetupFileEntry>>();
            }
                
            public SetupFile(Stream xIn)
            {
                this.Entries = new Dictionary<string, List<SetupFileEntry>>();
                this.ReadFromStream(xIn);
            }

            public void ReadFromStream(Stream xIn)
            {
                // The reader is not disposed here, so the stream is not closed by this method.
                StreamReader rIn = new StreamReader(xIn);

                string CurrentSection = String.Empty;
                while (!rIn.EndOfStream)
                {
                    string currentLine = rIn.ReadLine();
                    if (currentLine == null || currentLine == "" || String.IsNullOrWhiteSpace(currentLine) || currentLine.StartsWith("#"))
                        continue;

                    //new section?
                    if (currentLine.StartsWith(@"."))
                    {
                        // The section name is the rest of the line after the dot, e.g. ".Keys"
                        // opens "Keys". Dictionary.Add throws ArgumentException if the same
                        // section appears twice.
                        this.Entries.Add(currentLine.Substring(1), new List<SetupFileEntry>());
                        CurrentSection = currentLine.Substring(1);
                    }
                    else
                    {
                        int seperatePos = currentLine.IndexOf('=');
                        // Expects one space on each side of '='. For "Speed = 5" the '=' is at
                        // index 6, so the name is Substring(0, 5) = "Speed" and the data is
                        // Substring(8) = "5". A line without '=' gives IndexOf -1, and Substring
                        // then throws.
                        string entryName = currentLine.Substring(0, seperatePos - 1);
                        string entryData = currentLine.Substring(seperatePos + 2);
                        // Entries are appended to the section opened most recently, so they keep
                        // file order, which is the order the lookups scan.
                        this.Entries[CurrentSection].Add(new SetupFileEntry { Name = entryName, Data = entryData });
                    }
                }

            }

            /// <summary>
            /// The typed views parse Data on every read and throw on text that does not parse.
            /// FloatValue uses the current culture's number format.
            /// </summary>
            public class SetupFileEntry
            {
                public string Name;
                public string Data;

                public int Intvalue
                {
                    get { return int.Parse(this.Data); }
                }

                public float FloatValue
                {
                    get { return float.Parse(this.Data); }
                }

                public bool BoolValue
                {
                    get { return bool.Parse(this.Data); }
                }

                public Key KeyValue
                {
                    // Parses by Key enum member name, case-sensitively, e.g. "F5".
                    get { return (Key)Enum.Parse(typeof(Key), this.Data); }
                }
            }
        }
    }

    public class Vector2Float
    {
        public Vector2Float(float x, float y)
        {
            this.X = x;
            this.Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>
    /// Integer pixel sizes, as returned by Utils.ScreenResolution.
    /// </summary>
    public class Vector2
    {
        public int X { get; set; }
        public int Y { get; set; }
    }
    /// <summary>
    /// Channels are passed unchanged to the colour natives, which take values from 0 to 255.
    /// </summary>
    public class RGBA
    {
        public int Red { get; set; }
        public int Green { get; set; }
        public int Blue { get; set; }
        public int Alpha { get; set; }

        public RGBA(int r, int g, int b, int a)
        {
            this.Red = r;
            this.Green = g;
            this.Blue = b;
            this.Alpha = a;
        }
    }
}
