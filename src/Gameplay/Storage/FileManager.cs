/*
 * Persists the game's options, the current game and two score tables through an EasyStorage
 * SharedSaveDevice, and reports each outcome through public event fields. Options and the current
 * game are XML-serialized inside device.Save and device.Load callbacks, while both score tables
 * are written and read as binary streams opened directly on the device. Device events feed back
 * into loading: DevicePrompt sets o_prompt before opening the selector, and OnSelected turns that
 * flag into a Load call. Load covers only the options file and LoadGame restores the game and
 * global scores, so callers swap the shared success and failure handlers between the two calls.
 */
using System;
using System.IO;
using System.Xml.Serialization;

using Microsoft.Xna.Framework.Storage;
using EasyStorage;

using GarageGames.Torque.GameUtil;
using GarageGames.Torque.Core;
using GarageGames.Torque.XNA;
using GarageGames.Torque.T2D;

using BreakLimit.Globals;
using BreakLimit.Gameplay.Classes;
using DalriNo;

namespace BreakLimit.Gameplay.Storage {
    /// <summary>
    /// A class that wraps the EasyStorage API to allow you to save the
    /// state of a game very easily.
    /// </summary>
    public class FileManager {
        private const string s_optionsFile = "options.xml";
        private const string s_gameFile = "games.xml";
        private const string s_scoreFile = "highscores.xml";
        private const string s_localscoreFile = "localhighscores.xml";

        private readonly XmlSerializer optionSerializer = new XmlSerializer(typeof(OptionValues));
        private readonly XmlSerializer headerSerializer = new XmlSerializer(typeof(SavedGameList));
        private readonly XmlSerializer gameSerializer = new XmlSerializer(typeof(SavedCompleteGameState));

        public static SavedGameList Headers;
        private static SavedCompleteGameState _savedGame;

        public EventHandler<EventArgs> OnLoadSucceeded;
        public EventHandler<EventArgs> OnSaveSucceeded;
        public EventHandler<EventArgs> OnLoadFailed;
        public EventHandler<EventArgs> OnSaveFailed;
        public EventHandler<EventArgs> OnCancelled;

        public Boolean ShowSelector { get; set; }
        public Boolean o_prompt;

        public SharedSaveDevice device;

        /// <summary>
        /// Constructs a new FileManager instance.
        /// </summary>
        /// <param name="myDevice">The save device that the game is using.</param>
        public FileManager(SharedSaveDevice myDevice) {
            device = myDevice;
            ShowSelector = true;
            device.DeviceSelectorCanceled += new EventHandler<SaveDeviceEventArgs>(OnCancel);
            device.DeviceReselectPromptClosed += new EventHandler<SaveDevicePromptEventArgs>(OnDropped);
            device.DeviceSelected += new EventHandler(OnSelected);
            // A disconnected device gets the same Prompt response as a cancelled selector.
            device.DeviceDisconnected += (s, e) => { e.Response = SaveDeviceEventResponse.Prompt; };
        }

        /// <summary>
        /// Answering Prompt after a cancelled selector makes EasyStorage ask the player to
        /// reselect; closing that prompt reaches OnDropped.
        /// </summary>
        void OnCancel(object sender, SaveDeviceEventArgs e) {
            e.Response = SaveDeviceEventResponse.Prompt;
        }

        /// <summary>
        /// If the player declined to pick a device, listeners get OnCancelled, and ShowSelector
        /// goes false so DevicePrompt stops offering the selector.
        /// </summary>
        void OnDropped(object sender, SaveDevicePromptEventArgs e) {
            if (!e.ShowDeviceSelector) {
                if (OnCancelled != null)
                    OnCancelled(this, EventArgs.Empty);
                ShowSelector = false;
            }
        }

        /// <summary>
        /// Loads only when DevicePrompt started the selection; clearing o_prompt first keeps a
        /// later selection from reloading options.
        /// </summary>
        void OnSelected(object sender, EventArgs e) {
            if (o_prompt) {
                o_prompt = false;
                Load();
            }
        }

        /// <summary>
        /// Writes options, then the current game, then both score files; an exception at any step
        /// skips the rest and the success event, raises OnSaveFailed and returns false. Nothing is
        /// committed here, so callers follow with CommitSaves.
        /// </summary>
        public Boolean Save() {
            try {
                // Each save operation must be followed by a commit save.
                device.Save(s_optionsFile, WriteOptions);
                device.Save(s_gameFile, WriteGame);
                WriteScores();
                if (OnSaveSucceeded != null)
                    OnSaveSucceeded(this, EventArgs.Empty);
                return true;
            }
            catch {
                if (OnSaveFailed != null)
                    OnSaveFailed(this, EventArgs.Empty);
                return false;
            }
        }

        /// <summary>
        /// Commits through the device held by the screen manager's storage object, not through this
        /// instance's device field.
        /// </summary>
        public void CommitSaves() {
            Game.ScreenManager.Storage.device.CommitSaves();
        }

        public void WriteOptions(Stream sw) {
            optionSerializer.Serialize(sw, GameObjects.GameOptions);
            sw.Close();
        }

        /// <summary>
        /// Replaces the global options wholesale and runs CheckAspect on them before any caller
        /// sees them.
        /// </summary>
        public void ReadOptions(Stream sr) {
            GameObjects.GameOptions = optionSerializer.Deserialize(sr) as OptionValues;
            GameObjects.GameOptions.CheckAspect();
            sr.Close();
        }

        /// <summary>
        /// Expects the global score file to exist, as LoadGame checks before calling. The local
        /// file is optional, and a missing one yields a new container built with the same arguments
        /// WriteScores uses.
        /// </summary>
        public void ReadScores() {
            FileStream fs = device.GetReadStream(s_scoreFile);
            BinaryReader br = new BinaryReader(fs);
            Game.Scores = new TopScoreListContainer(br);
            br.Close();
            fs.Close();
            br = null;
            fs = null;
            if (!device.FileExists(s_localscoreFile)) {
                Game.LocalScores = new TopScoreListContainer(12, 10);
                return;
            }
            fs = device.GetReadStream(s_localscoreFile);
            br = new BinaryReader(fs);
            Game.LocalScores = new TopScoreListContainer(br);
            br.Close();
            fs.Close();
            br = null;
            fs = null;
        }

        /// <summary>
        /// Creates any missing score container before writing, so each save that reaches this point
        /// produces both files and leaves both global fields non-null.
        /// </summary>
        public void WriteScores() {
            FileStream fs = device.GetWriteStream(s_scoreFile);
            BinaryWriter bw = new BinaryWriter(fs);
            if (Game.Scores == null)
                Game.Scores = new TopScoreListContainer(12, 100);
            Game.Scores.save(bw);
            bw.Close();
            fs.Close();
            bw = null;
            fs = null;
            fs = device.GetWriteStream(s_localscoreFile);
            bw = new BinaryWriter(fs);
            if (Game.LocalScores == null)
                Game.LocalScores = new TopScoreListContainer(12, 10);
            Game.LocalScores.save(bw);
            bw.Close();
            fs.Close();
            bw = null;
            fs = null;
        }

        /// <summary>
        /// Snapshots GameObjects.CurrentGame into the static _savedGame and serializes that
        /// snapshot.
        /// </summary>
        public void WriteGame(Stream sw) {
            _savedGame = new SavedCompleteGameState(GameObjects.CurrentGame);
            gameSerializer.Serialize(sw, _savedGame);
            sw.Close();
        }

        /// <summary>
        /// Only fills _savedGame; LoadGame turns it into a live CompleteGameState after device.Load
        /// returns.
        /// </summary>
        public void ReadGame(Stream sr) {
            _savedGame = gameSerializer.Deserialize(sr) as SavedCompleteGameState;
            sr.Close();
        }

        /// <summary>
        /// Prompts only while the selector is still allowed and no usable device exists. o_prompt
        /// tells OnSelected to load options, and callers read it to decide whether loading happens
        /// later or can start now.
        /// </summary>
        public void DevicePrompt() {
            if (ShowSelector && !device.HasValidStorageDevice) {
                o_prompt = true;
                device.PromptForDevice();
            }
        }

        /// <summary>
        /// Loads only the options file; a missing file counts as failure and raises OnLoadFailed,
        /// the same as an exception does.
        /// </summary>
        public Boolean Load() {
            try {
                if (device.FileExists(s_optionsFile)) {
                    device.Load(s_optionsFile, ReadOptions);
                    if (OnLoadSucceeded != null)
                        OnLoadSucceeded(this, EventArgs.Empty);
                    return true;
                }
                if (OnLoadFailed != null)
                    OnLoadFailed(this, EventArgs.Empty);
                return false;
            }
            catch {
                if (OnLoadFailed != null)
                    OnLoadFailed(this, EventArgs.Empty);
                return false;
            }
        }

        /// <summary>
        /// Requires the game file, while the score file is optional: a missing one becomes a new
        /// global table and leaves LocalScores unchanged. OnLoadSucceeded fires only after
        /// CurrentGame has been rebuilt.
        /// </summary>
        public Boolean LoadGame() {
            try {
                if (device.FileExists(s_gameFile)) {
                    device.Load(s_gameFile, ReadGame);
                    // Relies on ReadGame having filled _savedGame during the device.Load call
                    // above.
                    GameObjects.CurrentGame = new CompleteGameState(_savedGame);
                    if (device.FileExists(s_scoreFile)) {
                        ReadScores();
                    }
                    else {
                        Game.Scores = new TopScoreListContainer(12, 100);
                    }
                    if (OnLoadSucceeded != null)
                        OnLoadSucceeded(this, EventArgs.Empty);
                    return true;
                }
                if (OnLoadFailed != null)
                    OnLoadFailed(this, EventArgs.Empty);
                return false;
            }
            catch {
                if (OnLoadFailed != null)
                    OnLoadFailed(this, EventArgs.Empty);
                return false;
            }
        }
    }
}
