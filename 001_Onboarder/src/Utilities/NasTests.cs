using System;
using System.Collections.Generic;
using System.Linq;
using DLNAInterface;
using System.IO;
using System.Windows;
using System.Windows.Media;
using WDLog;
using System.Windows.Threading;
using System.Threading;
using System.Threading.Tasks;
using System.Security;
using System.Security.Cryptography;
using WDNetAnalyzer.Interop;
using WDOrionAPI;

namespace Onboarder.Utilities
{
	/// <summary>
	/// Runs the storage checks in sequence. Any path handed back in an out parameter should be
	/// passed to CleanUp, even if the test that produced it failed.
	/// </summary>
	public class NasTests
	{
		public delegate void MediaServersEnumeratedDelegate();

		public event MediaServersEnumeratedDelegate MediaServersEnumeratedEvent;

		private List<MediaServer> _MediaServers;

		private bool _MediaServersEnumerated;

		public NasTests(bool runStreamDLNAVideoTest)
		{
			if (runStreamDLNAVideoTest)
			{
				// Go ahead and enumerate the media servers on a separate thread while the NAS test is enumerating the PCs
				Task.Factory.StartNew(() => FindMediaServers());
			}
			else
			{
				IsMediaServersEnumerated = true;
			}
		}

		public bool IsMediaServersEnumerated 
		{ 
			get
			{
				return _MediaServersEnumerated;
			}
			set
			{
				_MediaServersEnumerated = value;
				if (MediaServersEnumeratedEvent != null)
				{
					// The setter can run on a worker thread from the constructor's task, so the
					// event is queued to the UI dispatcher at Send priority. It is raised only if
					// there is a subscriber at that moment; when the constructor sets the flag,
					// none can exist yet, so callers should also read the property.
					App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send, MediaServersEnumeratedEvent);
				}
			}
		}

		/// <summary>
		/// The device's REST API, as the program holds it.
		/// </summary>
		public Orion Orion { get; set; }

		public bool SystemInformation_Test(string deviceNameOrIPAddress)
		{
			// Test NAS restInterface's GetSystemInformation
			string returnDeviceName;
			string returnFirmwareVersion;
			System.Net.HttpStatusCode httpStatusCode;
			// True only if the device call reports success; the returned values are discarded.
			return RestInterface.GetSystemInformation(Orion, out returnDeviceName, out returnFirmwareVersion, out httpStatusCode);
		}

		public bool SystemState_Test(string deviceNameOrIPAddress)
		{
			string returnDeviceName;
			string returnFirmwareVersion;
			string returnPowerState;
			string returnSystemStats;
			string returnSystemErrors;
			System.Net.HttpStatusCode httpStatusCode;
			return RestInterface.GetSystemState(Orion, out returnDeviceName, out returnFirmwareVersion, out returnPowerState, out returnSystemStats, out returnSystemErrors, out httpStatusCode);
		}

		public bool FileCopyingTest(string deviceNameOrIPAddress, string publicSharePath, string sampleVideoFile, out string destinationFile, out string returnDestinationFile, out bool mappedShare)
		{
			// The outputs are set before any early return, so the caller always has defined values
			// to pass to CleanUp.
			destinationFile = "";
			returnDestinationFile = "";
			mappedShare = false;

			// Check to see if the sample video file exists.
			if (!File.Exists(sampleVideoFile))
			{
				App.Logger.LogError("NasTests::FileCopyingTest", "Could not find sample video file: " + sampleVideoFile);
				return false;
			}

			// Determine if we have to map the public share to successfully copy a video file like
			// the NAS is doing. If we don't do this, then the copy test will work for us since we're
			// a Windows application but will fail for the NAS.
			//
			// Local network shares usually have this form if the hostname is known:
			//     \\host_name\share_name
			//
			// If the hostname is unknown then the share is accessed through its IP address like this:
			//     \\ip_address\share_name

			// First, check to see if we can access the remote share from the current directory.
			DirectoryInfo sharedRemoteFolder = new DirectoryInfo(publicSharePath);
			if (!sharedRemoteFolder.Exists)
			{ 
				// We've got to map the network share
				App.Logger.Log("NasTests::FileCopyingTest", "Cannot access public share using current user credentials: " + publicSharePath);
				string user = "nobody";
				string password = "";
				// mappedShare becomes true only for a mapping made here, so CleanUp unmaps only
				// what this call mapped.
				NetworkAPI.ErrorCodes errorCode = NetworkAPI.MapNetworkPath(publicSharePath, user, password, null);
				if (errorCode == NetworkAPI.ErrorCodes.ERROR_SUCCESS)
				{
					mappedShare = true;
					App.Logger.Log("NasTests::FileCopyingTest", "Mapped public share: " + publicSharePath);
				}
				else
				{
					App.Logger.LogError("NasTests::FileCopyingTest", "Could not map public share: " + publicSharePath + ", error code = " + errorCode);
					return false;
				}
			}

			// Get the extension of the sample video file
			FileInfo info = new FileInfo(sampleVideoFile);
			string sampleVideoFileExtension = info.Extension;

			// Make up a destination file name by using a random base file name and the extension of the sample video file
			string destinationFileShort = MakeRandomFileName() + sampleVideoFileExtension;

			// Combine the public share path with our destination file name
			destinationFile = Path.Combine(publicSharePath, destinationFileShort);

			// At this point, if the public share directory was a mapped network share it still won't be accessible
			// from the current user context. However, we can still attempt to copy the local sample video file to it.
			// This validates that we can at least write to the PublicShared directory.
			File.Copy(sampleVideoFile, destinationFile);

			// Check to see that the file was successfully copied
			if (File.Exists(destinationFile))
			{
				App.Logger.Log("NasTests::FileCopyingTest", "File copying to share test succeeded. Copied " + sampleVideoFile + " to " + destinationFile);
			}
			else
			{
				App.Logger.LogError("NasTests::FileCopyingTest", "File copying to share test failed. Cannot copy " + sampleVideoFile + " to " + destinationFile);
				return false;
			}

			// Now compare the two files to make sure they match. If the Media Server software was bad, then there would
			// either be an exception attempting copy or the copy wouldn't work
			if (!IsFileContentsTheSame(sampleVideoFile, destinationFile))
			{
				App.Logger.LogError("NasTests::FileCopyingTest", "File copying to share test failed. File compare of " + sampleVideoFile + " and " + destinationFile + " failed.");
				return false;
			}

			// Now attempt to copy the destination file back. This will test that we have access to the file
			returnDestinationFile = Path.Combine(Path.GetDirectoryName(sampleVideoFile), destinationFileShort);
			File.Copy(destinationFile, returnDestinationFile);

			// Check to see that the file was successfully copied
			if (File.Exists(returnDestinationFile))
			{
				App.Logger.Log("NasTests::FileCopyingTest", "File copying from share test succeeded. Copied " + destinationFile + " to " + returnDestinationFile);
			}
			else
			{
				App.Logger.LogError("NasTests::FileCopyingTest", "File copying from share test failed. Cannot copy " + destinationFile + " to " + returnDestinationFile);
				return false;
			}

			// Now compare the two files to make sure they match. if the media server software was bad, then there would
			// either be an exception attempting copy or the copy wouldn't work
			if (!IsFileContentsTheSame(destinationFile, returnDestinationFile))
			{
				App.Logger.LogError("NasTests::FileCopyingTest", "File copying from share test failed. File compare of " + destinationFile + " and " + returnDestinationFile + " failed.");
				return false;
			}
	
			return true;
		}

		public bool EnumerateSharesTest(string deviceNameOrIPAddress, string publicSharePath)
		{
			NetworkAPI.ErrorCodes errorCode = NetworkAPI.ErrorCodes.ERROR_SUCCESS;
			try
			{
				List<string> shares = new List<string>();
				errorCode = NetworkAPI.EnumNetDiskShares(deviceNameOrIPAddress, ref shares);
				// Shares are joined to publicSharePath only for the log; the list itself is not
				// checked.
				if (errorCode == NetworkAPI.ErrorCodes.ERROR_SUCCESS)
				{
					App.Logger.Log("NasTests::EnumerateSharesTest", "Enumerate public shares test succeeded.");
					foreach (string share in shares)
					{
						App.Logger.Log("NasTests::EnumerateSharesTest", Path.Combine(publicSharePath, share));
					}
					return true;
				}
			}
			catch (Exception exc)
			{
				App.Logger.LogError("NasTests::EnumerateSharesTest", "", exc);
			}
			App.Logger.LogError("NasTests::EnumerateSharesTest", "Enumerate public shares test failed. error = " + errorCode);
			return false;
		}

		public bool MapShareTest(string publicSharePath, out string mappedDrive)
		{
			mappedDrive = "";

			// Pick a drive letter and map the public share path to the drive letter. Test that it works.
			char startDrive = 'Z';
			bool mappedDriveLetter = false;
			while (!mappedDriveLetter)
			{
				string driveLetter = GetFreeDriveLetter(startDrive);
				if (string.IsNullOrEmpty(driveLetter))
				{
					// Just skip this test
					App.Logger.LogWarning("NasTests::MapShareTest", "Skipping map public share test: no free drive letter available");
					// With no free letter the test counts as passed; only the warning records that
					// it was skipped.
					return true;
				}

				// Skip and try the next letter
				startDrive = driveLetter[0];
				startDrive--;

				driveLetter = driveLetter + ":";
				NetworkAPI.ErrorCodes errorCode = NetworkAPI.MapNetworkDrive(publicSharePath, driveLetter, null, null, false, false);
				if (errorCode == NetworkAPI.ErrorCodes.NERR_Device_Already_Remembered || errorCode == NetworkAPI.ErrorCodes.NERR_Session_Credential_Conflict || errorCode == NetworkAPI.ErrorCodes.NERR_DuplicateShare)
				{
					App.Logger.Log("NasTests::MapShareTest", "Could not map drive letter " + driveLetter + "because it is being used, returned " + errorCode + " Will try next drive letter.");
					continue;
				}
				else if (errorCode != NetworkAPI.ErrorCodes.ERROR_SUCCESS)
				{
					App.Logger.LogWarning("NasTests::MapShareTest", "Could not map drive letter " + driveLetter + " with current user's credentials, returned " + errorCode + " Will now try nobody username.");

					// Attempt to access the path using the nobody username.
					string nobodyUsername = "nobody";
					SecureString nobodyPassword = new SecureString();
					errorCode = NetworkAPI.MapNetworkDrive(publicSharePath, driveLetter, nobodyUsername, nobodyPassword, false, false);
					if (errorCode != NetworkAPI.ErrorCodes.ERROR_SUCCESS)
					{
						App.Logger.LogWarning("NasTests::MapShareTest", "Could not map drive letter " + driveLetter + " to " + publicSharePath + " using nobody username, returned error " + errorCode);
						return false;
					}
				}

				// Successful mapping
				mappedDrive = driveLetter;
				mappedDriveLetter = true;
				App.Logger.Log("NasTests::MapShareTest", "Successfully mapped drive letter " + driveLetter + " to " + publicSharePath);
			}

			// Attempt to access the drive root folder.
			string folder = mappedDrive + "\\";
			DirectoryInfo dirInfo = new DirectoryInfo(folder);
			if (!dirInfo.Exists)
			{
				App.Logger.LogError("NasTests::MapShareTest", "Map public share test failed. Folder " + folder + " is not accessible.");
				return false;
			}

			App.Logger.Log("NasTests::MapShareTest", "Map public share succeeded. Mapped " + publicSharePath + " to " + mappedDrive + " and folder " + folder + " is accessible");
			return true;
		}

		public bool StreamDLNAVideoTest(string deviceNameOrIPAddress, string TwonkyDLNAFolder1, string TwonkyDLNAFolder2, string AccessDLNAFolder1,
			string AccessDLNAFolder2, string sampleVideoTitle, int mediaServerIndexerTimeout, string destinationFile)
		{
			string folder1 = TwonkyDLNAFolder1;
			string folder2 = TwonkyDLNAFolder2;
			string dlnaNasPath = "[" + deviceNameOrIPAddress + "]\\" + folder1 + "\\" + folder2 + "\\" + sampleVideoTitle;

			// Find a matching media server to deviceNameOrIPAddress
			MediaServer mediaServer = GetMediaServer(deviceNameOrIPAddress);
			if (mediaServer == null)
			{
				App.Logger.LogError("NasTests::StreamDLNAVideoTest", "Failed to find matching media server, looking for: " + deviceNameOrIPAddress);
				return false;
			}

			App.Logger.Log("NasTests::StreamDLNAVideoTest", "Found matching media server device: " + mediaServer.Title + " (" + mediaServer.IpAddress + ")");

			// Get the content directory uri and play it back.
			Uri mediaFileUri = null;
			if (!GetMediaFileUri(mediaServer, deviceNameOrIPAddress, folder1, folder2, sampleVideoTitle, mediaServerIndexerTimeout, ref mediaFileUri))
			{
				App.Logger.LogWarning("NasTests::StreamDLNAVideoTest", "Could not find DLNA URI to sample video file. Looked in Twonky Media Server path: " + dlnaNasPath);

				// Fall back to the Access Media Server
				folder1 = AccessDLNAFolder1;
				folder2 = AccessDLNAFolder2;
				dlnaNasPath = "[" + deviceNameOrIPAddress + "]\\" + folder1 + "\\" + folder2 + "\\" + sampleVideoTitle;
				if (!GetMediaFileUri(mediaServer, deviceNameOrIPAddress, folder1, folder2, sampleVideoTitle, mediaServerIndexerTimeout, ref mediaFileUri))
				{
					App.Logger.LogWarning("NasTests::StreamDLNAVideoTest", "Could not find DLNA URI to sample video file. Looked in Access Media Server path: " + dlnaNasPath);
					return false;
				}
			}

			// Play the sample video
			App.Logger.Log("NasTests::StreamDLNAVideoTest", "Testing DLNA playback of " + destinationFile);
			App.Logger.Log("NasTests::StreamDLNAVideoTest", "Path=" + dlnaNasPath);
			App.Logger.Log("NasTests::StreamDLNAVideoTest", "URI=" + mediaFileUri.OriginalString);
			bool playbackSuccess = PlaySampleVideoUri(mediaFileUri, folder1, folder2);
			if (!playbackSuccess)
			{
				App.Logger.LogError("NasTests::StreamDLNAVideoTest", "DLNA playback test failed.");
				return false;
			}

			App.Logger.Log("NasTests::StreamDLNAVideoTest", "DLNA playback test passed.");
			return true;
		}

		/// <summary>
		/// Always returns true; failures are only logged. Null or empty paths and an empty drive
		/// are skipped.
		/// </summary>
		public bool CleanUp(string publicSharePath, string destinationFile, string returnDestinationFile, string mappedDrive, bool mappedShare)
		{
			// Cleanup after ourselves
			if (!string.IsNullOrEmpty(destinationFile) && File.Exists(destinationFile))
			{
				File.Delete(destinationFile);
				if (!File.Exists(destinationFile))
				{
					App.Logger.Log("NasTests::CleanUp", "Deleted " + destinationFile);
				}
				else
				{
					App.Logger.LogError("NasTests::CleanUp", "Failed: cannot delete " + destinationFile);
				}
			}

			// Runs after the share file is deleted, since that delete may depend on this mapping.
			if (mappedShare)
			{
				NetworkAPI.ErrorCodes errorCode = NetworkAPI.DeleteMappedNetworkPath(publicSharePath);
				if (errorCode == NetworkAPI.ErrorCodes.ERROR_SUCCESS)
				{
					App.Logger.Log("NasTests::CleanUp", "Unmapped public share: " + publicSharePath);
				}
				else
				{
					App.Logger.LogError("NasTests::CleanUp", "Could not unmap public share: " + publicSharePath + ", error code = " + errorCode);
				}
			}

			if (!string.IsNullOrEmpty(returnDestinationFile) && File.Exists(returnDestinationFile))
			{
				File.Delete(returnDestinationFile);
				if (!File.Exists(returnDestinationFile))
				{
					App.Logger.Log("NasTests::CleanUp", "Deleted " + returnDestinationFile);
				}
				else
				{
					App.Logger.LogError("NasTests::CleanUp", "Failed: cannot delete " + returnDestinationFile);
				}
			}

			if (!string.IsNullOrEmpty(mappedDrive))
			{
				NetworkAPI.ErrorCodes errorCode = NetworkAPI.DeleteConnection(publicSharePath, mappedDrive);
				if (errorCode == NetworkAPI.ErrorCodes.ERROR_SUCCESS)
				{
					App.Logger.Log("NasTests::CleanUp", "Removed mapping of " + publicSharePath + " to " + mappedDrive);
				}
				else
				{
					App.Logger.LogError("NasTests::CleanUp", "Failed to remove mapping of " + publicSharePath + " to " + mappedDrive);
				}
			}

			return true;
		}

		private string GetFreeDriveLetter(char startDrive = 'Z')
		{ 
			string driveLetterUnusedPath = "";
			// Find an unused drive letter
			DriveInfo[] allDrives = DriveInfo.GetDrives();
			// Name is a root such as "C:\", so [0] is the letter.
			IEnumerable<char> drives = allDrives.Select(di => di.Name[0]);
			// A letter is free only if it is absent from GetDrives and its root does not exist.
			// Returns "" when no letter from startDrive down to A is free.
			for (char drive = startDrive; drive >= 'A'; drive--)
			{
				// Go until we run out of drive letters; Z is highest
				if (!drives.Contains(drive) && !Directory.Exists(drive.ToString() + ":\\"))
				{
					driveLetterUnusedPath = drive.ToString();
					break;
				}
			}
			return driveLetterUnusedPath;
		}

		private string MakeRandomFileName()
		{
			// Ex: geaaocta.cb3
			string file = Path.GetRandomFileName();
			char[] separator = {'.'};
			string[] split = file.Split(separator, StringSplitOptions.RemoveEmptyEntries);
			// "geaaocta.cb3" gives "geaaocta"; the caller appends e.g. ".mp4".
			return split[0]; // Don't need the file extension - we'll add sampleVideoFileExtension so we have a valid video media file for the DLNA media server
		}

		// Enumerate the media server to get the content directory
		private void FindMediaServers()
		{
			_MediaServers = MediaServer.EnumerateAll();
			IsMediaServersEnumerated = true;
		}

		private MediaServer GetMediaServer(string deviceNameOrIPAddress)
		{
			// Blocks the caller, polling every 500 ms, until FindMediaServers has finished.
			// _MediaServers is filled only when the constructor was given true.
			while (!IsMediaServersEnumerated)
			{
				Thread.Sleep(500);
			}

			foreach (MediaServer mediaServer in _MediaServers)
			{
				// The match is case-insensitive against either the IP address or the title. The
				// first server that matches wins.
				if (string.Compare(mediaServer.IpAddress, deviceNameOrIPAddress, true) == 0 || 
					string.Compare(mediaServer.Title, deviceNameOrIPAddress, true) == 0)
				{
					return mediaServer;
				}
			}

			return null; // didn't find matching media server
		}

		private bool GetMediaFileUri(MediaServer mediaServer, string deviceNameOrIPAddress, string DLNAFolder1, string DLNAFolder2, string sampleVideoTitle, int mediaServerIndexerTimeout, 
									ref  Uri uri )
		{ 
			ContentDirectory contentDirectory;
			try
			{
				contentDirectory = mediaServer.ContentDirectory;

				// Give the media server some time to index the  shared files.
				for (int retries = 0; retries < mediaServerIndexerTimeout; retries++)
				{
					foreach (ContentDirectory folder1 in contentDirectory.Subdirectories)
					{
						if (string.Compare(folder1.Title, DLNAFolder1, true) == 0)
						{
							foreach (ContentDirectory folder2 in folder1.Subdirectories)
							{
								if (string.Compare(folder2.Title, DLNAFolder2, true) == 0)
								{
									foreach (MediaItem item in folder2.MediaItems)
									{
										if (string.Compare(item.Title, sampleVideoTitle, true) == 0)
										{
											// We found the sample video so get the uri to it
											uri = null;
											// An item whose PlayURI is not an absolute URI is
											// skipped, and the search goes on.
											bool foundUri = Uri.TryCreate(item.PlayURI, UriKind.Absolute, out uri);
											if (foundUri)
											{
												return true;
											}
										}
									}
								}
							}
						}
					}
					Thread.Sleep(1000);
				}
			}
			catch (Exception exc)
			{
				// Any exception ends the whole search, including the remaining retries.
				App.Logger.LogError("NasTests::GetMediaFileUri", "Threw exception searching for sample video file.", exc);
			}

			return false;
		}

		private bool PlaySampleVideoUri(Uri uri, string DLNAFolder1, string DLNAFolder2)
		{
			MediaPlayer mediaPlayer = new MediaPlayer();
			double previousVolume = mediaPlayer.Volume;

			try
			{
				// Muted so that the test plays silently. The finally block restores the earlier
				// volume on every path.
				mediaPlayer.Volume = 0.0;
				mediaPlayer.Open(uri);
				Duration duration = new Duration(TimeSpan.Zero);
				int retryCount = 0;
				// Waits at most 50 × 100 ms = 5 s for the media to report its length.
				while (retryCount < 50 && !mediaPlayer.NaturalDuration.HasTimeSpan)
				{
					Thread.Sleep(100);
					retryCount++;
				}

				if (mediaPlayer.NaturalDuration.HasTimeSpan)
				{
					// Playback the sample video using the duration of the movie
					duration = mediaPlayer.NaturalDuration;
					mediaPlayer.Play();
					do
					{
						Thread.Sleep(100);
					}
					while (mediaPlayer.Position < duration.TimeSpan);
				}
				else
				{
					// We can't get the media duration so just play the sample video for 2 seconds.
					mediaPlayer.Play();
					Thread.Sleep(2000);
				}
			}
			catch (Exception exc)
			{
				App.Logger.LogError("NasTests::PlaySampleVideoUri", "Threw exception playing sample video file.", exc);
				return false;
			}
			finally
			{
				mediaPlayer.Volume = previousVolume;
			}

			return true;
		}

		private bool IsFileContentsTheSame(string filePath1, string filePath2)
		{
			// Both files are read whole into memory. Comparing lengths first avoids indexing past
			// the shorter array.
			byte[] file1bytes = File.ReadAllBytes(filePath1);
			byte[] file2bytes = File.ReadAllBytes(filePath2);

			if (file1bytes.Count() != file2bytes.Count())
			{
				return false;
			}

			for (int index = 0; index < file1bytes.Count(); index++)
			{
				if (file1bytes[index] != file2bytes[index])
				{
					return false;
				}
			}

			return true;
		}
	}
}
