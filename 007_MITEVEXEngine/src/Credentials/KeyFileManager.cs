/*
 * Keeps one API key file open for the engine, reads and writes its encrypted key list, and tells
 * subscribers whenever it changes. The nested KeyFile parses a file this way: plain JSON and empty
 * text are recognised first; otherwise the last byte holds flags and the bytes before it are AES
 * data. That AES key is a SHA-256 hash of a base string, plus the machine name and the password
 * when those flags are set. The manager serialises opening with a semaphore, records the open path
 * in engine settings, and passes each edit to KeyFile, which rewrites the whole file on every
 * change. A password-protected file loads its bytes but no keys until ValidatePassword succeeds,
 * and most edits then queue an empty EventArgs that reaches every subscriber.
 */
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Reflection;
using NuGet.Versioning;
using MITEVEX.Core.Utilities;
using MITEVEX.Engine.Exchanges;
using MITEVEX.Engine.Settings;
using MITEVEX.Engine.UserInterface;
using MITEVEX.Engine.Utilities;
using MITEVEX.Models.DTO.Private;
using MITEVEX.Models.DTO.Settings;
using MITEVEX.Models.EngineModels;
using MITEVEX.Models.Interfaces;
using MITEVEX.Models.Logging;
using MITEVEX.Utilities.Buffers;
using MITEVEX.WebService.Models;
using MITEVEX.Engine.Time;

namespace MITEVEX.Engine.Credentials
{
	public class KeyFileManager : IKeyFileManager
	{
		public bool PasswordProtected => _keyFile?.HasPassword ?? false;
		public bool Validated => _keyFile?.Validated ?? false;
		public string FilePath => _keyFile?.FilePath ?? "";
		public bool MachineLocked => _keyFile?.IsTiedToThisPC ?? false;
		public bool FileOpeningError => _keyFile?.ErrorLoading ?? false;

		/// <summary>
		/// With no file loaded this reports 3, the same version every save writes.
		/// </summary>
		public int EncryptionVersion => _keyFile?.EncryptionVersion ?? 3;

		public int NotifyExpiryDays => _settingsService.GetEngineSettingsClone().KeyExpiryNotificationWithinDays;
		/// <summary>
		/// True only when notifications are enabled, the file is validated, and at least one key
		/// expires between now and now plus NotifyExpiryDays. For example, with 7 days, a key
		/// expiring in 3 days returns true, while one that expired yesterday or expires in 10 days
		/// does not.
		/// </summary>
		public bool DoExpiryNotification {
			get {
				if (_keyFile is not null)
				{
					if (!_settingsService.GetEngineSettingsClone().ShowKeyExpiryNotification)
						return false;

					if (!_keyFile.Validated)
						return false;
					var keys = GetKeys();
					if (keys is not null)
					{
						foreach (var key in keys)
						{
							if(key.Expiry is not null && key.Expiry >= SWDateTime.Now && key.Expiry <= SWDateTime.Now.AddDays(NotifyExpiryDays))
							{
								return true;
							}
						}
					}
				}
				return false;
			}
		}

		/// <summary>
		/// Static, so it spans every KeyFileManager; the constructor sets it after its first run,
		/// and any later construction throws.
		/// </summary>
		private static bool _instanceExists = false;
		/// <summary>
		/// Static lock taken by the constructor around the single-instance check and the first file
		/// open.
		/// </summary>
		private static readonly SemaphoreSlim _nullInstanceSemaphore = new SemaphoreSlim(1, 1);

		private readonly IEngineSettingsService _settingsService;
		private readonly SubWay _subWay;
		private readonly ILogger _logger;
		private readonly IBufferManager _bufferManager;
		private readonly SWFunnel _swFunnel;
		private readonly EngineRequiredUserInterface _engineRequiredUserInterface;

		private KeyFile? _keyFile = null;
		/// <summary>
		/// All-items buffer created in the constructor; every change notification goes through it
		/// to PassAlongOnKeyFileChanged.
		/// </summary>
		private SWBuffer<EventArgs>? _onKeyFileChangedBuffer;
		/// <summary>
		/// Callbacks added or removed by SubscribeToOnKeyFileChanged; a hash set, so adding the
		/// same delegate twice keeps only one entry.
		/// </summary>
		private ConcurrentCollections.ConcurrentHashSet<Func<EventArgs, Task>> _onKeyFileChangedSubscribers = new ConcurrentCollections.ConcurrentHashSet<Func<EventArgs, Task>>();

		/// <summary>
		/// Held while a KeyFile is built or swapped in, so OpenKeyFile, TryOpenKeyFile and
		/// DoesFileHavePassword do not overlap.
		/// </summary>
		private SemaphoreSlim _fileOpenSemaphore = new SemaphoreSlim(1);

		public KeyFileManager(IEngineSettingsService settingsService, SubWay subWay, SWFunnel sWFunnel, IBufferManager bufferManager, EngineRequiredUserInterface engineRequiredUserInterface, ILogger logger)
		{
			_subWay = subWay;
			_logger = logger;
			_bufferManager = bufferManager;
			_swFunnel = sWFunnel;
			_engineRequiredUserInterface = engineRequiredUserInterface;
			// The static lock is taken before the buffer is created and the file is opened, and
			// the finally block releases it even when the instance check throws.
			_nullInstanceSemaphore.Wait();
			_settingsService = settingsService;
			string keyPath = settingsService.GetEngineSettingsClone().ApiKeyFilePath;
			_onKeyFileChangedBuffer = _bufferManager.CreateAllItemsBuffer<EventArgs>(PassAlongOnKeyFileChanged, "OnKeyFileChanged", null);
			try
			{
				if (_instanceExists)
					throw new Exception("Only 1 instance of the KeyFileManager can exist per application lifecycle");
				else
				{
					// A missing file at the saved path is not an error: the manager starts with no
					// file loaded.
					if (File.Exists(keyPath))
					{
						try
						{
							// The async open runs on the thread pool and the constructor blocks
							// until it finishes.
							Task.Run(() => OpenKeyFile(keyPath)).GetAwaiter().GetResult();
						}
						catch (Exception ex)
						{
							// Open failures are reported as feedback instead of thrown, so
							// construction still succeeds with _keyFile left null.
							_swFunnel.AppFeedback(ex.Message, LoggerLevel.Error, ExchangeName.None, null);
						}
					}
				}
			}
			finally
			{
				_nullInstanceSemaphore.Release();
			}
			_instanceExists = true;
		}

		/// <summary>
		/// Leaves the input unchanged unless it is exactly 44 characters, all lowercase a to z; in
		/// that case only the first 12 characters are kept. For example, 44 copies of 'q' become 12
		/// copies of 'q', while a 44-character string with one digit is returned whole.
		/// ValidatePassword and SetPassword both pass passwords through here, so the key is hashed
		/// from the same form on both paths.
		/// </summary>
		public static string SpecialistPassword(string password)
		{
			if (string.IsNullOrEmpty(password)) return password;

			if (password.Length != 44) return password;

			foreach (var c in password)
			{
				if (c >= 'a' && c <= 'z')
					continue;
				return password;
			}

			return password[..12];
		}

		/// <summary>
		/// One parsed key file: its flags, its decrypted key list and, for a password file not yet
		/// unlocked, the raw encrypted payload. Every mutating method rewrites the file through
		/// Save.
		/// </summary>
		private class KeyFile
		{
			/// <summary>
			/// Staging values produced by the decode helpers; SetPropertiesOnFileDetail copies them
			/// onto the same-named KeyFile properties.
			/// </summary>
			private class Props
			{
				public bool HasPassword { get; set; }
				public bool IsTiedToAnotherPC { get; set; }
				public bool IsTiedToThisPC { get; set; }
				public bool IsPlainText { get; set; }
				public bool IsBlank { get; set; }
				public bool Validated { get; set; }
				public string Password { get; set; } = "";
				public int EncryptionVersion { get; set; }
				public byte[]? FileBytes { get; set; }
			}


			public bool HasLoadingException { get; private set; }
			public Exception? LoadingException { get; private set; }
			public string FilePath { get; private set; }
			public bool FileExist { get; private set; }
			public bool HasPassword { get; private set; }
			public bool IsTiedToAnotherPC { get; private set; }
			public bool IsTiedToThisPC { get; private set; }
			public bool IsPlainText { get; private set; }
			public bool IsBlank { get; private set; }

			/// <summary>
			/// The manager rejects any file for which this is true; it covers a missing file, a
			/// failed decrypt without a password, and any exception thrown while loading.
			/// </summary>
			public bool ErrorLoading => !FileExist || IsTiedToAnotherPC || HasLoadingException;

			public string? Password { get; private set; }
			public bool Validated { get; private set; }

			public int EncryptionVersion { get; private set; }

			public byte[]? FileBytes { get; private set; }


			/// <summary>
			/// Lets only one Save write the file at a time.
			/// </summary>
			SemaphoreSlim _keyFileSemaphore = new SemaphoreSlim(1, 1);
			List<ApiKey> _keys = new List<ApiKey>();

			/// <summary>
			/// Never throws: on any exception it logs the error, records it in LoadingException,
			/// and resets the flags, so callers check ErrorLoading instead. FilePath and FileExist
			/// are set first so they survive that reset.
			/// </summary>
			public KeyFile(string filePath, ILogger logger)
			{
				try
				{
					FilePath = filePath;
					FileExist = File.Exists(FilePath);

					if (!FileExist) return;

					Props? props = null;
					string fileText;
					// Text forms are tried first; only when the text is neither JSON-like nor
					// empty are the bytes read again and split into payload and flag byte.
					if (!TryDecodeEmpty(filePath, out props, out fileText))
					{
						var fileBytes = File.ReadAllBytes(filePath);
						var payload = SplitFileBytesIntoPayloadAndFlags(fileBytes, out bool isTiedToThisPC, out bool hasPassword, out bool isV3);
						// When the flag byte lacks the v3 bit, props stays the blank Props from
						// TryDecodeEmpty and fileText keeps the raw text, which is then parsed as
						// JSON below.
						if (isV3)
						{
							TryDecodev3(payload, isTiedToThisPC, hasPassword, out props, out fileText);
						}
					}

					// props is never null here, because both decode helpers assign a new Props
					// before returning.
					SetPropertiesOnFileDetail(props!);

					// FileBytes is set only for a password file, so its keys stay unread until
					// ValidatePassword decrypts them.
					if (FileBytes is not null) return;
					if (IsTiedToAnotherPC) return;

					if (IsBlank)
					{
						_keys = new List<ApiKey>();
						// An empty file is treated as machine-locked, so its first Save encrypts
						// with the machine name mixed into the key.
						IsTiedToThisPC = true;
					}
					else
					{
						_keys = SWSerializer.Deserialize<List<ApiKey>>(fileText);
					}
				}
				catch (Exception ex)
				{
					logger.Error(ex);
					HasLoadingException = true;
					LoadingException = ex;
					HasPassword = false;
					IsTiedToAnotherPC = false;
					IsTiedToThisPC = false;
					IsPlainText = false;
					IsBlank = false;
					Password = null;
					Validated = false;
				}
			}

			/// <summary>
			/// Reads the whole file as text. Any text containing "Description", or exactly "[]",
			/// counts as a plain JSON key list, and empty text counts as a new blank file; both
			/// count as validated version 3. Every other content returns false with props left at
			/// default values.
			/// </summary>
			private bool TryDecodeEmpty(string filePath, out Props? props, out string fileText)
			{
				props = new Props();
				fileText = File.ReadAllText(filePath);
				bool found = false;
				if (fileText.Contains("Description") || fileText == "[]")
				{
					props.IsPlainText = true;
					props.Validated = true;
					props.EncryptionVersion = 3;
					found = true;
				}
				else if (string.IsNullOrEmpty(fileText))
				{
					props.IsBlank = true;
					props.Validated = true;
					props.EncryptionVersion = 3;
					found = true;
				}
				return found;
			}
			/// <summary>
			/// A password file cannot be decrypted yet, so its payload is kept encrypted with
			/// Validated false and the method returns true. Otherwise the payload is decrypted with
			/// the key built from the machine flag alone.
			/// </summary>
			private bool TryDecodev3(byte[] payload, bool isTiedToThisPC, bool hasPassword, out Props? props, out string fileText)
			{
				props = new Props();
				fileText = "";
				if (hasPassword)
				{
					props.FileBytes = payload;
					props.IsTiedToThisPC = isTiedToThisPC;
					props.HasPassword = hasPassword;
					props.EncryptionVersion = 3;
					props.Validated = false;
					return true;
				}

				var key = GetKeyv3(isTiedToThisPC, false, "");
				try
				{
					fileText = EngineUtils.AesDecrypt(payload, key);
					props.IsTiedToThisPC = isTiedToThisPC;
					props.HasPassword = hasPassword;
					props.EncryptionVersion = 3;
					props.Validated = true;
					return true;
				}
				catch (CryptographicException)
				{
					// Any decryption failure without a password is recorded as being tied to
					// another PC, which makes ErrorLoading true.
					props.IsTiedToAnotherPC = true;
					props.EncryptionVersion = 3;
					return false;
				}
			}
			/// <summary>
			/// Copies each Props property whose name matches a KeyFile property, using reflection.
			/// Props has no FilePath or FileExist, so those keep the values set in the constructor.
			/// </summary>
			private void SetPropertiesOnFileDetail(Props props)
			{
				var fromProps = props.GetType().GetProperties().ToList();
				var toProps = typeof(KeyFile).GetProperties().ToList();
				foreach (var piSource in fromProps)
				{
					var piTarget = toProps.Where(x => piSource.Name == x.Name).FirstOrDefault();
					if (piTarget == null) continue;
					piTarget.SetValue(this, piSource.GetValue(props));
				}
			}
			/// <summary>
			/// The flag byte goes after the encrypted bytes. Tied, password and v3 add 1, 2 and 4,
			/// so a machine-locked password v3 file ends in 7.
			/// </summary>
			private byte[] AppendFlags(byte[] payload, bool isTiedToThisPC, bool hasPassword, bool isV3)
			{
				var list = payload.ToList();
				byte flags = 0;
				if (isTiedToThisPC) flags |= 1; //tied to machine
				if (hasPassword) flags |= 2; //has password
				if (isV3) flags |= 4; //v3 encryption
				list.Add(flags);

				return list.ToArray();
			}

			private byte[] SplitFileBytesIntoPayloadAndFlags(byte[] fileBytes, out bool isTiedToThisPC, out bool hasPassword, out bool isV3)
			{
				isTiedToThisPC = false;
				hasPassword = false;
				isV3 = false;
				// The last byte is always taken as the flag byte, so a file needs at least one
				// byte.
				if (fileBytes.Length < 1) throw new Exception("Bad file size.");
				var flags = fileBytes[fileBytes.Length - 1];
				byte machineNameFlag = 1;
				byte passwordFlag = 2;
				byte v3Flag = 4;
				if ((flags & machineNameFlag) == machineNameFlag)
					isTiedToThisPC = true;
				if ((flags & passwordFlag) == passwordFlag)
					hasPassword = true;
				if ((flags & v3Flag) == v3Flag)
					isV3 = true;
				// Returns every byte except the last. For example, a 33-byte file gives a 32-byte
				// payload and uses byte 33 as the flags.
				return fileBytes.Take(fileBytes.Length - 1).ToArray();
			}
			/// <summary>
			/// Returns clones, so callers can edit the returned keys without changing the stored
			/// list or the saved file.
			/// </summary>
			public List<ApiKey>? GetKeys()
			{
				if(_keys == null)
					return null;
				var returnV = new List<ApiKey>();
				_keys.ToList().ForEach(x =>returnV.Add(x.Cloned()));
				return returnV;
			}
			public int? GetKeyCount()
			{
				return _keys?.Count;
			}
			/// <summary>
			/// Builds the source string from a fixed base string, then adds the machine name and
			/// the password when their flags are set, and hashes its UTF-8 bytes with SHA-256 to
			/// get a 32-byte AES key. The same flags must be used for encrypting and decrypting, or
			/// decryption fails.
			/// </summary>
			private byte[] GetKeyv3(bool isTiedToMachine, bool hasPassword, string password)
			{
				byte[] key;
				var source = ComSettings.Data.Key;
				if (isTiedToMachine)
					source += Environment.MachineName;
				if (hasPassword)
					source += password;

				using (SHA256 sha256 = SHA256.Create())
				{
					key = sha256.ComputeHash(Encoding.UTF8.GetBytes(source));
				}
				return key;
			}
			public bool ValidatePassword(string password)
			{
				if (ErrorLoading) return false;
				// A version other than 3 compares the password text directly; version 3 checks the
				// password by trying to decrypt the stored payload.
				if (EncryptionVersion != 3)
				{
					Validated = password == Password;
				}
				else
				{
					var fileBytes = FileBytes!;
					// The password is reduced the same way SetPassword stored it before the key is
					// built.
					password = KeyFileManager.SpecialistPassword(password);
					var key = GetKeyv3(IsTiedToThisPC, HasPassword, password);
					try
					{
						var fileText = EngineUtils.AesDecrypt(fileBytes, key);
						// Empty decrypted text gives an empty key list and a machine-locked file,
						// as a blank file does on load.
						if (string.IsNullOrEmpty(fileText))
						{
							_keys = new List<ApiKey>();
							IsTiedToThisPC = true;
						}
						else
							_keys = SWSerializer.Deserialize<List<ApiKey>>(fileText);

						Password = password;
						Validated = true;
					}
					catch (CryptographicException)
					{
						Validated = false;
					}
				}
				return Validated;
			}

			public async Task SetPassword(string password)
			{
				if (ErrorLoading) return;
				// A null or empty password clears HasPassword, so the next Save leaves the
				// password out of the key. Any other value turns protection on.
				password = KeyFileManager.SpecialistPassword(password);
				Password = password;
				HasPassword = !string.IsNullOrEmpty(password);
				await Save();
			}

			public async Task SetMachineLock(bool isLocked)
			{
				if (ErrorLoading) return;
				// Only a validated file can change its lock. Otherwise the keys were never
				// decrypted, and saving would overwrite the file with an empty list.
				if (!Validated) return;
				IsTiedToThisPC = isLocked;
				await Save();
			}
			public async Task SaveAs(string filePath)
			{
				if (ErrorLoading) return;
				// Later saves also go to the new path; the old file is left as it was.
				FilePath = filePath;
				await Save();
			}

			public void ExportKeys(List<ApiKey> keys, string filePath, bool asJson, string? password)
			{
				// Sorts the caller's list in place by exchange name text before serialising it.
				keys.Sort(delegate (ApiKey x, ApiKey y)
				{
					return string.Compare(x.ExchangeName.ToString(), y.ExchangeName.ToString());
				});
				var fileText = SWSerializer.Serialize(keys);

				if (asJson)
				{
					File.WriteAllText(filePath, fileText);
				}
				else
				{
					// An encrypted export is never tied to this machine, so it can be opened
					// anywhere with the same password, or with none.
					var tieToMachine = false;
					var hasPassword = !string.IsNullOrEmpty(password);
					var encryptionKey = GetKeyv3(tieToMachine, hasPassword, password!);
					var encryptedBytes = EngineUtils.AesEncrypt(fileText, encryptionKey);
					var payload = AppendFlags(encryptedBytes, tieToMachine, hasPassword, true);
					File.WriteAllBytes(filePath, payload);
				}
			}

			/// <summary>
			/// Rewrites the whole file: the list is serialised, encrypted with a key built from the
			/// current flags and password, and followed by a flag byte that always has the v3 bit
			/// set. EncryptionVersion becomes 3 only after the write succeeds.
			/// </summary>
			public async Task Save()
			{
				try
				{
					await _keyFileSemaphore.WaitAsync();
					var fileText = SWSerializer.Serialize(_keys);
					var encryptionKey = GetKeyv3(IsTiedToThisPC, HasPassword, Password!);
					var encryptedBytes = EngineUtils.AesEncrypt(fileText, encryptionKey);
					var payload = AppendFlags(encryptedBytes, IsTiedToThisPC, HasPassword, true);
					await File.WriteAllBytesAsync(FilePath, payload);
					EncryptionVersion = 3;
				}
				finally
				{
					_keyFileSemaphore.Release();
				}
			}
			public async Task AddKey(ApiKey key)
			{
				// A key whose UniqueId is already present is skipped silently, and no save
				// happens.
				if (!_keys.Exists(x => x.UniqueId == key.UniqueId))
				{
					_keys.Add(key);
					await Save();
				}
			}
			/// <summary>
			/// Removes the tag from every key and then saves, even if no key had the tag.
			/// </summary>
			public async Task DeleteTag(string tagName)
			{
				foreach (var key in _keys)
				{
					key.Groups!.Remove(tagName);
				}
				await Save();
			}
			/// <summary>
			/// Matches by GUID and copies, by reflection, each writable ApiKeyFullDTO property
			/// whose value differs from the stored key. UniqueId is then set to null before saving.
			/// When no key has that GUID, nothing is saved.
			/// </summary>
			public async Task UpdateKey(ApiKeyFullDTO key)
			{
				var existing = _keys.SingleOrDefault(x => x.GUID == key.GUID);
				if (existing is not null)
				{
					var properties = typeof(ApiKeyFullDTO).GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					foreach (var property in properties)
					{
						if (property.CanWrite)
						{
							var keyValue = property.GetValue(key);
							var existingValue = property.GetValue(existing);
							if ((keyValue is not null && !keyValue.Equals(existingValue)) || (existingValue is not null && !existingValue.Equals(keyValue)) && property.Name != nameof(key.UniqueId))
							{
								property.SetValue(existing, keyValue);
							}
						}
					}
					existing.UniqueId = null;
					await Save();
				}
			}
			public async Task DeleteKey(ApiKey key)
			{
				// Removes every stored key sharing the GUID, which can be more than one, and saves
				// only when at least one was removed.
				var toRemove = _keys.Where(x => x.GUID == key.GUID).ToList();
				foreach (var item in toRemove)
				{
					_keys.Remove(item);
				}
				if (toRemove.Count() > 0)
					await Save();
			}
			public async Task DeleteKey(string uniqueId)
			{
				var toRemove = _keys.Where(x => x.UniqueId == uniqueId).ToList();
				foreach (var item in toRemove)
				{
					_keys.Remove(item);
				}
				if (toRemove.Count() > 0)
					await Save();
			}
			/// <summary>
			/// Keys are matched by GUID, and a key not in the file is skipped; the file is saved
			/// whatever was removed.
			/// </summary>
			public async Task RemoveTags(List<ApiKey> keys, List<string> tags)
			{
				foreach (var key in keys)
				{
					var existing = _keys.SingleOrDefault(x => x.GUID == key.GUID);
					if (existing is not null)
					{
						foreach (var tag in tags)
						{
							existing.Groups!.Remove(tag);
						}
					}
				}
				await Save();
			}
			/// <summary>
			/// Adds the tag only to matched keys that lack it, so a key never holds the same tag
			/// twice.
			/// </summary>
			public async Task AddTag(List<ApiKey> keys, string tag)
			{
				foreach (var key in keys)
				{
					var existing = _keys.SingleOrDefault(x => x.GUID == key.GUID);
					if (existing is not null)
					{
						if (!existing.Groups!.Contains(tag))
						{
							existing.Groups.Add(tag);
						}
					}
				}
				await Save();
			}

			/// <summary>
			/// Clears LastLoaded on every key, then sets it on each key whose UniqueId is in the
			/// list, so the file marks exactly the given set.
			/// </summary>
			public async Task SetLastLoaded(List<ApiKeyDTO> keys)
			{
				_keys.ToList().ForEach(x => x.LastLoaded = false);
				foreach (var key in keys)
				{
					var existing = _keys.SingleOrDefault(x => x.UniqueId == key.UniqueId);
					if (existing is not null)
					{
						existing.LastLoaded = true;
					}
				}
				await Save();
			}
			public List<ApiKeyDTO> GetLastLoaded()
			{
				var lastLoaded = new List<ApiKeyDTO>();
				if (_keys != null)
				{
					_keys.ToList().ForEach(x =>
					{
						if (x.LastLoaded)
						{
							lastLoaded.Add(x.GetApiKeyDTO());
						}
					});
				}
				return lastLoaded;
			}
			public List<ApiKeyDTO> GetApiKeyDTOs()
			{
				var keyDtos = new List<ApiKeyDTO>();
				if (_keys == null)
					return new List<ApiKeyDTO>();
				_keys.ToList().ForEach(x => keyDtos.Add(x.GetApiKeyDTO()));
				return keyDtos;
			}
			public List<ApiKeyExcludingPublicAndSecret> GetApiKeyExclusingPublicAndSecretDTOs()
			{
				var keyDtos = new List<ApiKeyExcludingPublicAndSecret>();
				if (_keys != null)
				{
					_keys.ToList().ForEach(x => keyDtos.Add(x.GetApiKeyExclusingPublicAndSecretDTO()));
				}
				return keyDtos;
			}
			public List<ApiKeyFullDTO> GetApiKeyFullDTOs()
			{
				var keyDtos = new List<ApiKeyFullDTO>();
				if (_keys != null)
				{
					_keys.ToList().ForEach(x => keyDtos.Add(x.GetFullDTO()));
				}
				return keyDtos;
			}

			/// <summary>
			/// Matches only a CustomBalance-exchange key with this Id; when none matches, nothing
			/// is saved.
			/// </summary>
			public async Task SaveCustomBalances(string id, string balancesJson)
			{
				var key = _keys.SingleOrDefault(x => x.Id == id && x.ExchangeName == ExchangeName.CustomBalance);
				if (key is not null)
				{
					key.CustomBalances = balancesJson;
					await Save();
				}
			}
		}

		private KeyFileManager()
		{
			_onKeyFileChangedBuffer = _bufferManager.CreateAllItemsBuffer<EventArgs>(PassAlongOnKeyFileChanged, "OnKeyFileChanged", null);
		}

		public void SubscribeToOnKeyFileChanged(SWSubscribeType subscribeType, Func<EventArgs, Task> callback)
		{
			if (subscribeType == SWSubscribeType.Subscribe)
				_onKeyFileChangedSubscribers.Add(callback);
			else
				_onKeyFileChangedSubscribers.TryRemove(callback);
		}


		/// <summary>
		/// Awaits each subscriber in turn, so a slow callback delays the ones after it.
		/// </summary>
		private async Task PassAlongOnKeyFileChanged(EventArgs args)
		{
			foreach (var callback in _onKeyFileChangedSubscribers)
			{
				await callback(args);
			}
		}

		/// <summary>
		/// Truncates or creates the file as empty text; it opens as a blank, validated,
		/// machine-locked file with no keys.
		/// </summary>
		public async Task New(string filePath)
		{
			File.WriteAllText(filePath, "");
			await OpenKeyFile(filePath);
		}
		/// <summary>
		/// Error states are checked in a fixed order: a missing file, then a lock to another PC,
		/// then a loading exception. A plain JSON file is refused so it is not rewritten in
		/// encrypted form. Every failure is logged and rethrown with the semaphore released.
		/// </summary>
		public async Task OpenKeyFile(string filePath)
		{
			_fileOpenSemaphore.Wait();
			try
			{
				var keyFile = new KeyFile(filePath, _logger);
				if (keyFile.ErrorLoading)
				{
					if (!keyFile.FileExist)
					{
						throw new Exception("Specified file does not exist");
					}
					if (keyFile.IsTiedToAnotherPC)
					{
						throw new Exception("Cannot open file on this machine. This file was tied to another machine. You can open it there and export keys if you need to transport keys between computers. Alternatively, create a new keyfile.");
					}
					if (keyFile.HasLoadingException)
					{
						string ex_string = "Error opening the file: " + keyFile.LoadingException?.Message.ToString();
						if (ex_string.Length > 1000)
						{
							// The user-facing message is cut to its first 1000 characters,
							// followed by " ...".
							ex_string = ex_string.Substring(0, 1000) + " ...";
						}
						throw new Exception(ex_string);
					}
					throw new Exception("Unknown error opening the file. Please review logs.");
				}
				if (keyFile.IsPlainText)
				{
					throw new Exception("It seems like you are attempting to open a valid but plain text (or JSON) api key file. Kindly use the import function to avoid damaging the file");
				}
				_keyFile = keyFile;
				var engineSettings = _settingsService.GetEngineSettingsClone();
				engineSettings.ApiKeyFilePath = _keyFile.FilePath;
				// The recent-files list gains the path only once, however often it is opened.
				if(!engineSettings.RecentApiKeyFilePaths.Contains(_keyFile.FilePath))
					engineSettings.RecentApiKeyFilePaths.Add(_keyFile.FilePath);
				_settingsService.UpdateTo(engineSettings);
				// Subscribers are told before the duplicate check, which may send a second change
				// event after renaming keys.
				await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
				// Duplicates are checked only for files without a password, because a password
				// file has no decrypted keys until it is validated.
				if (!(_keyFile?.HasPassword ?? false))
				{
					// The check runs in the background and is not awaited, so the open returns
					// first; its errors are logged and otherwise ignored.
					_ = Task.Run(async () =>
					{
						try
						{
							await CheckForDuplicateKeys();
						}
						catch (Exception ex)
						{
							// Swallow any errors here since we are in a thread and it doesn't really matter
							try
							{
								await _logger.Error(ex);
							}
							catch (Exception) { }
						}
					});
				}
			}
			catch (Exception ex)
			{
				await _logger.Error(ex);
				throw;
			}
			finally
			{
				_fileOpenSemaphore.Release();
			}
		}

		/// <summary>
		/// Performs the same checks as OpenKeyFile, but logs errors and returns false instead of
		/// throwing. False also comes back when a password is given for an unprotected file, or
		/// when a protected file stays unvalidated.
		/// </summary>
		public async Task<bool> TryOpenKeyFile(string filePath, string password)
		{
			_fileOpenSemaphore.Wait();
			try
			{
				var keyFile = new KeyFile(filePath, _logger);
				if (keyFile.ErrorLoading)
				{
					if (!keyFile.FileExist)
					{
						throw new Exception("Specified file does not exist");
					}
					if (keyFile.IsTiedToAnotherPC)
					{
						throw new Exception("Cannot open file on this machine. This file was tied to another machine. You can open it there and export keys if you need to transport keys between computers. Alternatively, create a new keyfile.");
					}
					if (keyFile.HasLoadingException)
					{
						string ex_string = "Error opening the file: " + keyFile.LoadingException?.Message.ToString();
						if (ex_string.Length > 1000)
						{
							ex_string = ex_string.Substring(0, 1000) + " ...";
						}
						throw new Exception(ex_string);
					}
					throw new Exception("Unknown error opening the file. Please review logs.");
				}
				if (keyFile.IsPlainText)
				{
					throw new Exception("It seems like you are attempting to open a valid but plain text (or JSON) api key file. Kindly use the import function to avoid damaging the file");
				}

				//None of these are errors, but return false to indicate that the keyfile was not loaded
				if (!keyFile.HasPassword && !string.IsNullOrEmpty(password))
				{
					return false;
				}
				if (keyFile.HasPassword && !string.IsNullOrEmpty(password))
				{
					// A wrong password does not throw here; it leaves Validated false, and the
					// check below returns false.
					keyFile.ValidatePassword(password);
				}
				if (!keyFile.Validated)
				{
					return false;
				}

				_keyFile = keyFile;
				var engineSettings = _settingsService.GetEngineSettingsClone();
				engineSettings.ApiKeyFilePath = _keyFile.FilePath;
				if(!engineSettings.RecentApiKeyFilePaths.Contains(_keyFile.FilePath))
					engineSettings.RecentApiKeyFilePaths.Add(_keyFile.FilePath);
				_settingsService.UpdateTo(engineSettings);
				await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
				if (!(_keyFile?.HasPassword ?? false))
				{
					_ = Task.Run(async () =>
					{
						try
						{
							await CheckForDuplicateKeys();
						}
						catch (Exception ex)
						{
							// Swallow any errors here since we are in a thread and it doesn't really matter
							try
							{
								await _logger.Error(ex);
							}
							catch (Exception) { }
						}
					});
				}
			}
			catch (Exception ex)
			{
				await _logger.Error(ex);
				return false;
			}
			finally
			{
				_fileOpenSemaphore.Release();
			}
			return true;
		}

		/// <summary>
		/// Parses the file just to read its flag; a file that fails to load reports false.
		/// </summary>
		public bool DoesFileHavePassword(string filePath)
		{
			_fileOpenSemaphore.Wait();
			try
			{
				var keyFile = new KeyFile(filePath, _logger);

				return keyFile.HasPassword;
			}
			finally
			{
				_fileOpenSemaphore.Release();
			}
		}

		/// <summary>
		/// Groups keys by GUID. Every key in each duplicated group is removed and added again with
		/// a new GUID, and each has " (n)" added to AccountName. Only keys 2 and up also get the
		/// suffix on Id. For example, two keys for "Main" become "Main (1)" with Id unchanged and
		/// "Main (2)" with Id "X (2)".
		/// </summary>
		private async Task CheckForDuplicateKeys()
		{
			List<string> duplicateKeyAccountNames = new List<string>();
			var duplicateKeys = GetKeys().GroupBy(x => x.GUID).Where(g => g.Count() > 1);
			foreach (var keyGroup in duplicateKeys)
			{
				var first = keyGroup.First();
				duplicateKeyAccountNames.Add($"{first.ExchangeName} - {first.AccountName}");
				var counter = 1;

				//delete and re add with new GUIDs
				await DeleteKey(first);
				foreach (var key in keyGroup)
				{
					key.GUID = Guid.NewGuid().ToString();
					key.AccountName += $" ({counter})";
					if (counter > 1)
					{
						key.Id += $" ({counter})";
					}
					counter++;
					// Goes through the manager's AddKey, which refuses a key whose UniqueId is
					// already in the file; that error stops the loop.
					await AddKey(key);
				}
			}
			if (duplicateKeyAccountNames.Count > 0)
			{
				var msg = $"The following key(s) are duplicated:{Environment.NewLine}{string.Join(Environment.NewLine, duplicateKeyAccountNames)}{Environment.NewLine}{Environment.NewLine}They have been renamed with a number at the end.{Environment.NewLine}Only the first key will have the same public key as before. Others will be appended with '(number)'.{Environment.NewLine}{Environment.NewLine}Please investigate and delete/rename as required.";
				await _engineRequiredUserInterface.ShowMessage(msg, "Duplicate keys found", EngineIcon.Warning);
				await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
			}
		}

		/// <summary>
		/// Versions 1 and 2 trigger a warning and a save, which rewrites the file in version 3
		/// format.
		/// </summary>
		public async Task CheckEncryptionVersionAndLogWarning()
		{
			if (EncryptionVersion == 1 || EncryptionVersion == 2)
			{
				var msg = $"Sandwich has enhanced its keyfile encryption and you are attempting to open an older version of the file. Your keyfile will be converted to the new format before proceeding. Support for the old version ended on 1 March 2023.";
				await _logger.Warn(msg);
				await SaveKeyFile();
			}
		}

		public void CloseFile()
		{
			// The path is cleared from settings but stays in the recent-files list.
			_keyFile = null;
			var engineSettings = _settingsService.GetEngineSettingsClone();
			engineSettings.ApiKeyFilePath = null!;
			_settingsService.UpdateTo(engineSettings);
			_onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}

		/// <summary>
		/// Updates the saved path but not the recent-files list.
		/// </summary>
		public async Task SaveKeyFileAs(string filePath)
		{
			await _keyFile!.SaveAs(filePath);
			var engineSettings = _settingsService.GetEngineSettingsClone();
			engineSettings.ApiKeyFilePath = _keyFile.FilePath;
			_settingsService.UpdateTo(engineSettings);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public async Task SaveKeyFile()
		{
			await _keyFile!.Save();
		}
		private void LoadFile()
		{
			var keyFile = _keyFile;
		}
		/// <summary>
		/// Returns an empty list both when no file is loaded and when a password file is not yet
		/// validated, so callers cannot tell these apart from a file with no keys.
		/// </summary>
		public List<ApiKey> GetKeys()
		{
			if (!(_keyFile?.Validated ?? false))
				return new List<ApiKey>();
			return _keyFile!.GetKeys()!;
		}

		public List<ApiKeyDTO> GetApiKeyDTOsByTag(string tag)
		{
			return GetKeys().Where(x=>x.Groups is not null && x.Groups.Contains(tag)).Select(x=>x.GetApiKeyDTO()).ToList();
		}

		/// <summary>
		/// Returns null when no file is loaded. The UniqueId is checked twice, once on the incoming
		/// DTO and once on the rebuilt ApiKey, and a match throws with the existing key's exchange,
		/// site and account.
		/// </summary>
		public async Task<ApiKeyFullDTO> AddKey(ApiKeyFullDTO key)
		{
			if (_keyFile is null) return null!;
			Action<string> validateUniqueIdDoesNotExist = (uniqueId) =>
			{
				var current = GetKeys().SingleOrDefault(x => x.UniqueId == uniqueId);
				if (current is not null)
				{
					var keyDesc = $"\t{current.ExchangeName} - {current.Site} - {current.AccountName}";
					throw new Exception("A key with the exact same public key already exists:\r\n" + keyDesc + "\r\n\r\nDuplicate public keys are not allowed.");
				}
			};

			validateUniqueIdDoesNotExist(key.UniqueId);

			var newApiKey = CreateApiKeyFromApiKeyFullDTO(key);
			validateUniqueIdDoesNotExist(newApiKey.UniqueId);

			await _keyFile.AddKey(newApiKey);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);

			return newApiKey;
		}

		/// <summary>
		/// Copies the listed fields into a new ApiKey; Groups is assigned by reference, so both
		/// objects share the same list. CustomBalances is copied only when the source is itself an
		/// ApiKey.
		/// </summary>
		private static ApiKey CreateApiKeyFromApiKeyFullDTO(ApiKeyFullDTO key)
		{
			var encryptedApiKey = new ApiKey
			{
				AccountName = key.AccountName,
				Created = key.Created,
				Description = key.Description,
				Email = key.Email,
				ExchangeName = key.ExchangeName,
				Expiry = key.Expiry,
				Groups = key.Groups,
				GUID = key.GUID,
				Id = key.Id,
				Name = key.Name,
				Permissions = key.Permissions,
				Secret = key.Secret,
				Site = key.Site,
				ThirdEntry = key.ThirdEntry,
				UserID = key.UserID,
				Valid = key.Valid,
				ValidationError = key.ValidationError
			};

			if (key is ApiKey extKey)
			{
				encryptedApiKey.CustomBalances = extKey.CustomBalances;
			}

			return encryptedApiKey;
		}

		/// <summary>
		/// Refuses to delete when any loaded exchange uses a key with this UniqueId.
		/// </summary>
		public async Task DeleteKey(ApiKey key)
		{
			if (_keyFile is null) return;

			//Don't allow deleting keys if a store is currently loaded with it
			if (_subWay.GetLoadedSWExchanges().Any(x => x.SWExchangeInfo.KeyDTO.UniqueId == key.UniqueId))
			{
				throw new Exception("Cannot delete a key that is current loaded. Unload the key first.");
			}

			await _keyFile.DeleteKey(key);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public async Task DeleteKey(string uniqueId)
		{
			if (_keyFile is null) return;

			//Don't allow deleting keys if a store is currently loaded with it
			if (_subWay.GetLoadedSWExchanges().Any(x => x.SWExchangeInfo.KeyDTO.UniqueId == uniqueId))
			{
				throw new Exception("Cannot delete a key that is current loaded. Unload the key first.");
			}

			await _keyFile.DeleteKey(uniqueId);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public async Task UpdateKey(ApiKeyFullDTO key)
		{
			if (_keyFile is null) return;
			//Don't allow updating keys if a store is currently loaded with it
			var loadedStores = _subWay.GetLoadedSWExchanges().Where(x => x.SWExchangeInfo.KeyDTO.UniqueId == key.UniqueId).ToList();
			if (loadedStores.Any())
			{
				if (key.UniqueId != loadedStores.FirstOrDefault()?.SWExchangeInfo.KeyDTO.UniqueId)
				{
					throw new Exception("Cannot make an update that would cause the unique ID of the key to change while that key is loaded. Unload the key first.");
				}
			}
			await _keyFile.UpdateKey(key);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}

		public async Task SetMachineLock(bool isLocked)
		{
			if (_keyFile is null) return;
			await _keyFile.SetMachineLock(isLocked);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}

		/// <summary>
		/// True only when a file is loaded, has a password, and has not yet been validated.
		/// </summary>
		public bool PasswordValidationRequired()
		{
			if (_keyFile is not null && !_keyFile.Validated && _keyFile.HasPassword)
				return true;
			return false;
		}

		/// <summary>
		/// Sends a change event whether or not the password was correct, and returns the manager's
		/// Validated value.
		/// </summary>
		public bool ValidatePassword(string password)
		{
			if (_keyFile is null) return false;
			_keyFile?.ValidatePassword(password);
			_onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
			return Validated;
		}

		public async Task SetPassword(string newPassword)
		{
			if (_keyFile is null) return;
			if (string.IsNullOrEmpty(newPassword)) throw new Exception("The new password can not be null or empty");
			// Only adds a password where none is stored; changing an existing one goes through
			// UpdatePassword.
			if (!string.IsNullOrEmpty(_keyFile.Password)) throw new Exception("A password has already been set on the API Key file. Consider remove or changing it");
			await _keyFile.SetPassword(newPassword);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public async Task UpdatePassword(string oldPassword, string newPassword)
		{
			if (_keyFile is null) return;
			if (string.IsNullOrEmpty(newPassword)) throw new Exception("The new password can not be null or empty. Consider removing the password");
			// The stored password is the form after SpecialistPassword, so the old password is
			// compared with that form.
			if (oldPassword != _keyFile.Password) throw new Exception("The old password does not match the current password on the file");
			await _keyFile.SetPassword(newPassword);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public async Task RemovePassword(string oldPassword)
		{
			if (_keyFile is null) return;
			// A protected file that is still locked is validated with the old password first, so
			// its keys are decrypted before the file is saved without a password.
			if (_keyFile.HasPassword && !_keyFile.Validated)
			{
				ValidatePassword(oldPassword);
			}
			// When no password is stored, or validation failed, this returns without changing
			// anything.
			if (string.IsNullOrEmpty(_keyFile.Password)) return;
			if (oldPassword != _keyFile.Password) throw new Exception("The old password does not match the current password on the file");
			// Null clears HasPassword, so Save writes the file with a key built from the machine
			// flag alone.
			await _keyFile.SetPassword(null!);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}

		public void ExportKeys(List<ApiKey> keys, string filePath, bool asJson, string? password = null)
		{
			if (_keyFile is null) return;
			_keyFile?.ExportKeys(keys, filePath, asJson, password);
		}

		/// <summary>
		/// Parses a separate KeyFile and leaves the loaded one alone. A plain JSON file is already
		/// validated, so it imports without a password. An encrypted file that cannot be validated
		/// throws SWException, and its message also mentions the machine when the file is
		/// machine-locked.
		/// </summary>
		public async Task<List<ApiKey>> GetKeysForImport(string filepath, string optionalPassword = null)
		{
			var file = new KeyFile(filepath, _logger);
			if (file.ErrorLoading)
			{
				throw new Exception("Error loading file");
			}
			if(!string.IsNullOrEmpty(optionalPassword))
			{
				file.ValidatePassword(optionalPassword);
			}
			if (!file.Validated)
			{
				var msg = "Import Keys: Incorrect password.\r\nPlease try again.";
				if (file.IsTiedToThisPC)
				{
					msg = "Import Keys: Incorrect password or tied to another machine.\r\nPlease try again.";
				}
				await _logger.Warn(msg);
				throw new SWException(msg);
			}
			return file.GetKeys()!;
		}

		public async Task DeleteTag(string tagName)
		{
			if (_keyFile is null) return;
			await _keyFile!.DeleteTag(tagName);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public async Task RemoveTags(List<ApiKey> keys, List<string> tags)
		{
			if (_keyFile is null) return;
			await _keyFile!.RemoveTags(keys, tags);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public async Task AddTag(List<ApiKey> keys, string tag)
		{
			if (_keyFile is null) return;
			await _keyFile!.AddTag(keys, tag);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}

		public async Task SetLastLoaded(List<ApiKeyDTO> keys)
		{
			if (_keyFile is null) return;
			await _keyFile!.SetLastLoaded(keys);
			await _onKeyFileChangedBuffer!.Enqueue(EventArgs.Empty);
		}
		public List<ApiKeyDTO> GetLastLoaded()
		{
			if (_keyFile is null) return new List<ApiKeyDTO>();
			return _keyFile!.GetLastLoaded();
		}

		/// <summary>
		/// Unlike the other edits, this sends no change event.
		/// </summary>
		public async Task SaveKeyCustomBalances(string id, string balancesJson)
		{
			if (_keyFile == null)
				return;
			await _keyFile.SaveCustomBalances(id, balancesJson);
		}

		/// <summary>
		/// Collects each distinct tag from the validated keys, sorted; an empty list comes back
		/// when nothing is loaded.
		/// </summary>
		public List<string> GetAvailableTags()
		{
			var tags = new List<string>();
			var keys = GetKeys();
			if(keys!=null)
			{
				foreach(var key in keys)
				{
					if(key.Groups!=null)
					{
						foreach(var tag in key.Groups)
						{
							if(!tags.Contains(tag))
							{
								tags.Add(tag);
							}
						}
					}
				}
			}
			tags.Sort();
			return tags;
		}
		public Task<SWApiKeyValidationResultInfo> ValidateApiKey(ApiKeyFullDTO fullKey, ValidationParameters validationParameters)
		{
			var encryptedKey = CreateApiKeyFromApiKeyFullDTO(fullKey);
			return ValidateApiKey(encryptedKey, validationParameters);
		}
		public async Task<SWApiKeyValidationResultInfo> ValidateApiKey(ApiKey fullKey, ValidationParameters validationParameters)
		{
			return await _subWay.ValidateFullApiKey(fullKey, validationParameters);
		}

		/// <summary>
		/// Any failure while reading the file details, such as a file removed from disk, closes the
		/// loaded file and returns null.
		/// </summary>
		public KeyFileProperties? GetLoadedKeyFileProperties()
		{
			try
			{
				if (_keyFile is null)
					return null;
				var info = new FileInfo(_keyFile.FilePath!);
				return new KeyFileProperties
				{
					ApiKeyCount = _keyFile.GetKeyCount()??0,
					CreatedUtc = info.CreationTime,
					IsPasswordProtected = PasswordProtected,
					IsPCLocked = MachineLocked,
					KeyFileFullPath = _keyFile.FilePath,
					KeyFileName = info.Name,
					KeyFileSizeBytes = info.Length,
					LastModifiedUtc = info.LastWriteTime
				};
			}
			catch (Exception)
			{
				_logger.Error("There was an error getting the loaded key file properties. Unloading the file");
				CloseFile();
				return null;
			}
		}

		/// <summary>
		/// Recent paths whose files no longer exist are skipped but stay in settings.
		/// </summary>
		public List<RecentFileDTO> GetRecentFiles()
		{
			var paths = _settingsService.GetEngineSettingsClone().RecentApiKeyFilePaths;
			var returnItems = new List<RecentFileDTO>();
			foreach(var path in paths)
			{
				var fileInfo = new FileInfo(path);
				if(fileInfo.Exists)
					returnItems.Add(new RecentFileDTO(fileInfo.Name, fileInfo.FullName, fileInfo.LastWriteTime));
			}
			return returnItems;
		}

		/// <summary>
		/// Imports only keys whose UniqueId is in the given list. A key that fails, such as a
		/// duplicate, is logged and the others still go in; any failure makes the result false.
		/// </summary>
		public async Task<bool> ImportKeys(string filePath, List<string> uniqueKeyId, string optionalPassword = null)
		{
			var success = true;
			try
			{
				var importedKeys = await GetKeysForImport(filePath, optionalPassword);
				foreach (var key in importedKeys)
				{
					try
					{
						if (uniqueKeyId.Contains(key.UniqueId))
							await AddKey(key);
					}
					catch (Exception ex)
					{
						success = false;
						await _logger.Warn($"Failed to import key: {key.Name}. Message: {ex.Message}");
					}
				}
			}
			catch (Exception ex)
			{
				success = false;
				await _logger.Warn($"Failed to get keys to import. Message: {ex.Message}");
			}
			return success;
		}

		public async Task<List<ApiKeyDTO>> GetKeyDTOsFrom(string filePath, string optionalPassword = null)
		{
			return (await GetKeysForImport(filePath, optionalPassword)).Select(x => x.GetApiKeyDTO()).ToList();
		}

		public List<ApiKeyDTO> GetApiKeyDTOs()
		{
			return _keyFile?.GetApiKeyDTOs() ?? new List<ApiKeyDTO>();
		}
		public List<ApiKeyExcludingPublicAndSecret> GetApiKeyExclusingPublicAndSecretDTOs()
		{
			return _keyFile?.GetApiKeyExclusingPublicAndSecretDTOs() ?? new List<ApiKeyExcludingPublicAndSecret>();
		}

		public List<ApiKeyFullDTO> GetApiKeyFullDTOs()
		{
			return _keyFile?.GetApiKeyFullDTOs() ?? new List<ApiKeyFullDTO>();
		}
	}
}
