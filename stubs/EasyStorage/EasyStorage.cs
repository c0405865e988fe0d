// Replaces the EasyStorage library (namespace EasyStorage): only the members Game.cs, FileManager.cs and
// MainMenuScreen.cs call. The storage device is a folder on this machine, ~/SavedGames/<container name>/.
using System;
using System.IO;
using Microsoft.Xna.Framework;

namespace EasyStorage
{
	public delegate void FileAction(Stream stream);

	public enum Language
	{
		English
	}

	public enum SaveDeviceEventResponse
	{
		Prompt
	}

	public class SaveDeviceEventArgs : EventArgs
	{
		public SaveDeviceEventResponse Response { get; set; }
	}

	public class SaveDevicePromptEventArgs : EventArgs
	{
		public bool ShowDeviceSelector { get; set; }
	}

	public static class EasyStorageSettings
	{
		// The languages pick the text of the console's storage prompts; this device shows none.
		public static void SetSupportedLanguages(params Language[] languages)
		{
		}
	}

	public class SharedSaveDevice : GameComponent
	{
		// The selector never shows (the folder is the only device) and a folder is not unplugged,
		// so DeviceSelectorCanceled, DeviceReselectPromptClosed and DeviceDisconnected never fire.
		public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
		public event EventHandler<SaveDevicePromptEventArgs> DeviceReselectPromptClosed;
		public event EventHandler DeviceSelected;
		public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;

		readonly string folder;
		bool prompted;

		public SharedSaveDevice(string containerName)
			: base(null)
		{
			folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SavedGames", containerName);
		}

		public bool HasValidStorageDevice { get; private set; }

		/// <summary>
		/// Asks for a device; as on the console, the choice is made in the next Update.
		/// </summary>
		public void PromptForDevice()
		{
			prompted = true;
		}

		public override void Update(GameTime gameTime)
		{
			if (prompted)
			{
				prompted = false;
				HasValidStorageDevice = true;
				if (DeviceSelected != null)
					DeviceSelected(this, EventArgs.Empty);
			}
			base.Update(gameTime);
		}

		public void Save(string fileName, FileAction saveAction)
		{
			using (FileStream stream = GetWriteStream(fileName))
				saveAction(stream);
		}

		public void Load(string fileName, FileAction loadAction)
		{
			using (FileStream stream = GetReadStream(fileName))
				loadAction(stream);
		}

		public bool FileExists(string fileName)
		{
			return File.Exists(FilePath(fileName));
		}

		public FileStream GetReadStream(string fileName)
		{
			return File.OpenRead(FilePath(fileName));
		}

		public FileStream GetWriteStream(string fileName)
		{
			Directory.CreateDirectory(folder);
			return File.Create(FilePath(fileName));
		}

		/// <summary>
		/// Each file is complete on disk once its stream is closed, so nothing is left to commit.
		/// </summary>
		public void CommitSaves()
		{
		}

		string FilePath(string fileName)
		{
			if (!HasValidStorageDevice)
				throw new InvalidOperationException("No storage device is selected.");
			return Path.Combine(folder, fileName);
		}
	}
}
