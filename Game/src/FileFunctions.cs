/*
 * Stores game data as protobuf-net messages encrypted with one shared Rijndael key and vector. The
 * data goes either to files under Unity's persistent data folder or, as Base64 strings, to
 * PlayerPrefs. Every read and write builds a fresh transform from cryptoKey and cryptoVector and
 * passes it through the single RuntimeTypeModel set up in the static constructor, so InitCrypto
 * must run before any of them. File writes go to a temporary file that is then copied over the
 * target, and reads return a new empty object when the file or its folder is missing but log and
 * rethrow any other failure. PackFileCollection and UnpackFileCollection bundle several encrypted
 * save files into one versioned stream and split it back into a General plus its Campaigns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProtoBuf.Meta;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using ProtoBuf;
using SaveData;

public static class FileFunctions
{
	/// <summary>
	/// Key and vector used by every encryptor and decryptor here; both stay null until InitCrypto
	/// assigns them.
	/// </summary>
	private static byte[] cryptoKey;
	private static byte[] cryptoVector;
    /// <summary>
    /// The one protobuf-net model shared by all serialize and deserialize calls, configured once in
    /// the static constructor.
    /// </summary>
    private static RuntimeTypeModel model;

    /// <summary>
    /// Header written first by PackFileCollection and compared exactly by UnpackFileCollection; a
    /// stream that begins with any other string is rejected as StreamCorrupt.
    /// </summary>
    const String GameName = "kopp2 save";

    /// <summary>
    /// Thrown by the pack and unpack routines; the failure is carried only in errorCode, which also
    /// becomes the message.
    /// </summary>
    public class FileCollectionException : System.Exception
    {
        public ErrorCode errorCode;

        public FileCollectionException() : base()
        {

        }

        /// <summary>
        /// Factory that sets the code after construction, since the only constructor takes no
        /// arguments.
        /// </summary>
        public static FileCollectionException Create (ErrorCode eCode)
        {
            var exception = new FileCollectionException();
            exception.errorCode = eCode;
            return exception;
        }

        public override string Message
        {
            get
            {
                // The message is the enum member's name, for example "NoFileFound".
                return errorCode.ToString();
            }
        }

        public enum ErrorCode
        {
            CantReadStream,
            CantWriteStream,
            SaveNewerThanGame,
            StreamCorrupt,
            FileLengthCorrupt,
            NoDirectoryFound,
            NoFileFound
        };
    }

	// Static constructor
	static FileFunctions()
	{
	    // A model of its own, so the settings below apply only to data handled through this class.
	    model = TypeModel.Create();
	    // Disable compilation of the serializers
	    model.AutoCompile = false;

		// By default in proto2 numeric fields are serialized as zero if they are missing.
		// This causes issues with Unity serialized structs (ex. Vector3(null,null,null) becomes (0.0f, 0.0f, 0.0f))
		model.UseImplicitZeroDefaults = false;

	}

	/// <summary>
	/// Must be called before any read or write, because every method here builds its transforms
	/// from these fields. The arrays are stored by reference, so changing them afterwards changes
	/// what later calls use.
	/// </summary>
	public static void InitCrypto(byte[] key, byte[] vector)
	{
		cryptoKey = key;
		cryptoVector = vector;
	}

	/// <summary>
	/// Joins with a forward slash; for example "items.bin" becomes the persistent data path
	/// followed by "/items.bin".
	/// </summary>
	public static string FilePath(string filename)
	{
		return Application.persistentDataPath + "/" + filename;
	}

	/// <summary>
	/// Serializes a save file, encrypted, into temp.bin and then copies that over the real file, so
	/// a failure during serialization leaves the previous save in place.
	/// </summary>
	public static void WriteToFile<T>(string filename, T contents) where T : SaveData.SaveFile
	{
        var filePath = FilePath(filename);
        var tempFilePath = FilePath("temp.bin");

        // The temp file's parent is the persistent data folder; it is created if absent so that
        // opening the file cannot fail for a missing directory.
        var dir = new DirectoryInfo(tempFilePath).Parent;
        if(!dir.Exists)
            dir.Create();

        // Stamps the format version before serializing; the same number 27 is written by
        // PackFileCollection and checked by UnpackFileCollection.
        contents.CompabilityVersion = 27;

        var file = new FileInfo(tempFilePath);

        using (var stream = file.Open(FileMode.Create, FileAccess.Write, FileShare.None))
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateEncryptor(cryptoKey, cryptoVector);

            // The nested using disposes the CryptoStream before the file stream, which flushes the
            // final padded block; without that the file would end short and fail to decrypt.
            using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                model.Serialize(cryptoStream, contents);
            }
        }

        // The copy overwrites the target. If the first copy throws an IOException it is logged and
        // tried once more, and a second failure propagates to the caller.
        try {
        
            file.CopyTo(filePath, true);
            
        }
        catch (System.IO.IOException e) {
            Debug.LogError(e.ToString());
            file.CopyTo(filePath, true);
        }
	}
       
    /// <summary>
    /// Loads and decrypts a save by file name. A missing folder or file is not an error: a new T is
    /// returned with only fileName set, so a first launch reads as an empty save. Other failures,
    /// such as a wrong key or damaged data, are logged and rethrown with their original stack.
    /// </summary>
    public static T ReadFromFile <T>(string filename) where T : SaveData.SaveFile, new()
    {
        var emptyInstance = new Func<T>(() =>
        {
            T instance = new T();
            instance.fileName = filename;
            return instance;            
        });
        
        try {
            var filePath = FilePath(filename);

            var dir = new DirectoryInfo(filePath).Parent;
            var file = new FileInfo(filePath);

            if(!dir.Exists)
                return emptyInstance();

            if(!file.Exists)
                return emptyInstance();

            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateDecryptor(cryptoKey, cryptoVector);


            // FileShare.None stops any other handle, including a concurrent write, from opening
            // the file while it is being read.
            using (var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                {
                    T savefile = (T)model.Deserialize(cryptoStream, null, typeof(T));
                    return savefile;
                }
            }
        }
        catch(Exception e){
            Debug.LogError("Reading from file failed: " + e );
            throw;
        }
    }


    /// <summary>
    /// Works like ReadFromFile, but the folder is given by path instead of the persistent data
    /// path, and the two are joined with a forward slash.
    /// </summary>
    public static T ReadFromWrongPath<T>(string filename, string path) where T : SaveData.SaveFile, new()
    {
        var emptyInstance = new Func<T>(() =>
        {
            T instance = new T();
            instance.fileName = filename;
            return instance;
        });

        try {
            var filePath = path +"/"+ filename;

            var dir = new DirectoryInfo(filePath).Parent;
            var file = new FileInfo(filePath);

            if(!dir.Exists)
                return emptyInstance();

            if(!file.Exists)
                return emptyInstance();

            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateDecryptor(cryptoKey, cryptoVector);


            using (var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                {
                    T savefile = (T)model.Deserialize(cryptoStream, null, typeof(T));
                    return savefile;
                }
            }
        }
        catch(Exception e){
            Debug.LogError("Reading from file failed: " + e);
            throw;
        }
    }

    /// <summary>
    /// Uses the same temp-then-copy scheme as WriteToFile, through itemtemp.bin and with no version
    /// stamp; the temp file is deleted once the copy has succeeded.
    /// </summary>
    public static void WriteItemsToFile(string filename, SaveData.ItemJson contents)
    {
        var filePath = FilePath(filename);
        var tempFilePath = FilePath("itemtemp.bin");

        var dir = new DirectoryInfo(tempFilePath).Parent;
        if (!dir.Exists)
            dir.Create();

        var file = new FileInfo(tempFilePath);

        using (var stream = file.Open(FileMode.Create, FileAccess.Write, FileShare.None))
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateEncryptor(cryptoKey, cryptoVector);

            using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                model.Serialize(cryptoStream, contents);
            }
        }
        try
        {

            file.CopyTo(filePath, true);

        }
        catch (System.IO.IOException e)
        {
            Debug.LogError(e.ToString());
            file.CopyTo(filePath, true);
        }
        // Reached only after a copy has succeeded, since a second copy failure throws out of the
        // method.
        if (file.Exists)
        {
            file.Delete();
        }
    }

    /// <summary>
    /// ItemJson here is the method's own type parameter, so any type with a parameterless
    /// constructor can be read; a missing file yields a fresh instance with nothing set.
    /// </summary>
    public static ItemJson ReadItemsFromFile<ItemJson>(string filename) where ItemJson : new()
    {
        var emptyInstance = new Func<ItemJson>(() =>
        {
            ItemJson instance = new ItemJson();
            return instance;
        });

        try
        {
            var filePath = FilePath(filename);

            var dir = new DirectoryInfo(filePath).Parent;
            var file = new FileInfo(filePath);

            if (!dir.Exists)
                return emptyInstance();

            if (!file.Exists)
                return emptyInstance();

            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateDecryptor(cryptoKey, cryptoVector);


            using (var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                {
                    ItemJson itemJson = (ItemJson)model.Deserialize(cryptoStream, null, typeof(ItemJson));
                    return itemJson;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Reading from file failed: " + e);
            throw;
        }
        
    }
    /// <summary>
    /// Writes the config under the fixed name config.bin through tempconfig.bin, in the same way as
    /// WriteItemsToFile.
    /// </summary>
    public static void WriteConfigToFile(SaveData.Config contents)
    {
        var filePath = FilePath("config.bin");
        var tempFilePath = FilePath("tempconfig.bin");

        var dir = new DirectoryInfo(tempFilePath).Parent;
        if (!dir.Exists)
            dir.Create();

        var file = new FileInfo(tempFilePath);

        using (var stream = file.Open(FileMode.Create, FileAccess.Write, FileShare.None))
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateEncryptor(cryptoKey, cryptoVector);

            using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                model.Serialize(cryptoStream, contents);
            }
        }
        try
        {

            file.CopyTo(filePath, true);

        }
        catch (System.IO.IOException e)
        {
            Debug.LogError(e.ToString());
            file.CopyTo(filePath, true);
        }
        if (file.Exists)
        {
            file.Delete();
        }

    }
    /// <summary>
    /// Config is the method's type parameter; the data is read from config.bin, and a new instance
    /// is returned when the file or folder is absent.
    /// </summary>
    public static Config ReadConfigFromFile<Config>() where Config : new()
    {
        var emptyInstance = new Func<Config>(() =>
        {
            Config instance = new Config();
            return instance;
        });

        try
        {
            var filePath = FilePath("config.bin");

            var dir = new DirectoryInfo(filePath).Parent;
            var file = new FileInfo(filePath);

            if (!dir.Exists)
                return emptyInstance();

            if (!file.Exists)
                return emptyInstance();

            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateDecryptor(cryptoKey, cryptoVector);


            using (var stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {
                using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                {
                    Config savefile = (Config)model.Deserialize(cryptoStream, null, typeof(Config));
                    return savefile;
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError("Reading from file failed: " + e);
            throw;
        }
    }
    /// <summary>
    /// Keeps account data in PlayerPrefs under "AccountData" rather than on disk, as Base64 of the
    /// encrypted protobuf bytes.
    /// </summary>
    public static void WriteAccount(AccountData content)
    {
        using (var stream = new MemoryStream())
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateEncryptor(cryptoKey, cryptoVector);

            using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                model.Serialize(cryptoStream, content);
            }
            // ToArray is read only after the CryptoStream has been disposed, so the final block is
            // included; ToArray still works on a closed MemoryStream.
            var accountData = Convert.ToBase64String(stream.ToArray());
            PlayerPrefs.SetString("AccountData", accountData);
            // Writes the preferences out at once instead of waiting for the application to quit.
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Returns null, not an empty object, when no account has been stored; a stored value that
    /// fails to decode throws to the caller.
    /// </summary>
    public static AccountData ReadAccount()
    {
        if (PlayerPrefs.HasKey("AccountData"))
        {
            var accountData = PlayerPrefs.GetString("AccountData");
            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateDecryptor(cryptoKey, cryptoVector);

            using (var stream = new MemoryStream())
            {
                var data = Convert.FromBase64String(accountData);
                stream.Write(data, 0, data.Length);
                // Writing left the position at the end, so it is rewound for the CryptoStream to
                // read from the start.
                stream.Position = 0;
                using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                {
                    AccountData account = (AccountData)model.Deserialize(cryptoStream, null, typeof(AccountData));
                    return account;
                }
            }
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Mirror of ReadAccount for the "ShadowAccountData" key, which WriteShadowAccount fills.
    /// </summary>
    public static AccountData ReadShadowAccount()
    {
        if (PlayerPrefs.HasKey("ShadowAccountData"))
        {
            var accountData = PlayerPrefs.GetString("ShadowAccountData");
            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateDecryptor(cryptoKey, cryptoVector);

            using (var stream = new MemoryStream())
            {
                var data = Convert.FromBase64String(accountData);
                stream.Write(data, 0, data.Length);
                stream.Position = 0;
                using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
                {
                    AccountData account = (AccountData)model.Deserialize(cryptoStream, null, typeof(AccountData));
                    return account;
                }
            }
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Uses the same encoding as WriteAccount, kept under a separate key so the two records are
    /// independent.
    /// </summary>
    public static void WriteShadowAccount(AccountData content)
    {
        using (var stream = new MemoryStream())
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateEncryptor(cryptoKey, cryptoVector);

            using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Write))
            {
                model.Serialize(cryptoStream, content);
            }
            var accountData = Convert.ToBase64String(stream.ToArray());
            PlayerPrefs.SetString("ShadowAccountData", accountData);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Deletes a file in the persistent data folder. A missing file does nothing, and any exception
    /// is logged and swallowed, so callers never see a failure.
    /// </summary>
    public static void DeleteFile(string filename) {
        try {
            var filePath = FilePath(filename);
            
            var dir = new DirectoryInfo(filePath).Parent;
            var file = new FileInfo(filePath);

            if(!dir.Exists)
                return;

            if(!file.Exists)
                return;
            
            file.Delete();
        }
        catch(Exception e) {
            Debug.LogError("Failed to delete file: "+e);
        }
    }

    /// <summary>
    /// Works like DeleteFile, with the folder given by path.
    /// </summary>
    public static void DeleteFileWithPath(string filename,string path)
    {
        try {
            var filePath = path +"/"+filename;
        
            var dir = new DirectoryInfo(filePath).Parent;
            var file = new FileInfo(filePath);

            if(!dir.Exists)
                return;

            if(!file.Exists)
                return;
        
            file.Delete();
        }
        catch(Exception e) {
            Debug.LogError("Failed to delete file: "+e);
        }
    }


    /// <summary>
    /// Writes the header string (length-prefixed UTF-8 via BinaryWriter), a 64-bit version 27 and a
    /// 64-bit file count. Then, for each file, it writes a 64-bit byte length followed by that
    /// file's encrypted bytes, copied as stored and not decrypted. UnpackFileCollection reads the
    /// first entry as General and the rest as Campaign, so the list order matters.
    /// </summary>
    public static void PackFileCollection(Stream oStream, List<string> filenames)
    {
        if (!oStream.CanWrite)
            throw FileCollectionException.Create(FileCollectionException.ErrorCode.CantWriteStream);
        
        var oWriter = new BinaryWriter(oStream, Encoding.UTF8);

        oWriter.Write(GameName);

        long saveVersion = 27;
        oWriter.Write(saveVersion);
        oWriter.Write((long)filenames.Count);

        foreach(String filename in filenames)
        {            
            var filePath = FilePath(filename);
            var dir = new DirectoryInfo(filePath).Parent;
            var file = new FileInfo(filePath);

            // A missing file aborts the pack partway, leaving whatever was already written in
            // oStream.
            if (!dir.Exists)
                throw FileCollectionException.Create(FileCollectionException.ErrorCode.NoDirectoryFound);

            if (!file.Exists)
                throw FileCollectionException.Create(FileCollectionException.ErrorCode.NoFileFound);

            using (var iStream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
            {
                oWriter.Write(iStream.Length);

                // Copies in 4096-byte chunks, writing only the count actually read on each pass.
                var bytesRead = new byte[4096];
                int lengthRead;

                while ((lengthRead = iStream.Read(bytesRead, 0, bytesRead.Length)) > 0)
                {
                    oWriter.Write(bytesRead, 0, lengthRead);
                }
            }            
        }
        
        // Closing the writer also closes oStream, so the caller cannot use it afterwards.
        oWriter.Close();
    }

    /// <summary>
    /// Reads the layout written by PackFileCollection and returns the General and Campaigns it
    /// holds; iStream is closed when done.
    /// </summary>
    public static SaveManager.SaveFileCollection UnpackFileCollection(Stream iStream)
    {
        if (!iStream.CanRead)
            throw FileCollectionException.Create(FileCollectionException.ErrorCode.CantReadStream);

        var collection = new SaveManager.SaveFileCollection();
        collection.campaigns = new List<Campaign>();

        var iReader = new BinaryReader(iStream, Encoding.UTF8);

        string gameName;
        // A stream too short or malformed to hold the length-prefixed header is reported as
        // StreamCorrupt instead of the reader's own exception.
        try { gameName = iReader.ReadString(); }
        catch (Exception) { throw FileCollectionException.Create(FileCollectionException.ErrorCode.StreamCorrupt); }

        if (gameName != GameName)
        {
            throw FileCollectionException.Create(FileCollectionException.ErrorCode.StreamCorrupt);
        }

        long saveVersion = iReader.ReadInt64();
        long gameVersion = 27;

        // Older versions are accepted; only a number above 27 is rejected.
        if(saveVersion > gameVersion)
        {
            throw FileCollectionException.Create(FileCollectionException.ErrorCode.SaveNewerThanGame);
        }

        long nFiles = iReader.ReadInt64();

        // Counts outside 1 to 4 are rejected as corrupt; a count of one means a General with no
        // Campaigns.
        if (nFiles < 1 || nFiles > 4)
        {
            throw FileCollectionException.Create(FileCollectionException.ErrorCode.StreamCorrupt);
        }

        bool first = true;
        for (int i = 0; i < nFiles; i++)
        {
            long byteLength = iReader.ReadInt64();
            // The length must fit the int that ReadBytes takes and, on a seekable stream, must not
            // exceed the bytes left. For example, with 100 bytes remaining, a length of 200 throws
            // FileLengthCorrupt.
            if (byteLength < 0 || byteLength > int.MaxValue ||
                (iStream.CanSeek && byteLength > iStream.Length - iStream.Position))
            {
                throw FileCollectionException.Create(FileCollectionException.ErrorCode.FileLengthCorrupt);
            }
            // An empty entry after the General is skipped rather than decrypted, so it adds no
            // Campaign.
            if (byteLength == 0 && collection.general != null)
                continue;

            var bytes = iReader.ReadBytes((int)byteLength);
            var stream = new MemoryStream(bytes);

            RijndaelManaged rijndael = new RijndaelManaged();
            ICryptoTransform transform = rijndael.CreateDecryptor(cryptoKey, cryptoVector);

            using (var cryptoStream = new CryptoStream(stream, transform, CryptoStreamMode.Read))
            {
                // Position decides the type: the first decoded entry becomes General, and every
                // later one becomes a Campaign.
                if (first)
                {
                    collection.general = (General)model.Deserialize(cryptoStream, null, typeof(General));
                    first = false;
                }
                else
                {
                    collection.campaigns.Add((Campaign)model.Deserialize(cryptoStream, null, typeof(Campaign)));
                }
            }
        }

        // Drops entries from General.SaveGameNames whose value matches no unpacked Campaign's
        // fileName, so the General names only campaigns that arrived. Keys are gathered first and
        // removed afterwards, so the collection is not changed while it is being enumerated.
        var removeable = new List<int>();
        foreach (var namePair in collection.general.SaveGameNames)
        {
            var campaign = collection.campaigns.Find(X => X.fileName == namePair.Value);
            if (campaign == null)
            {
                removeable.Add(namePair.Key);
            }
        }

        foreach (var toRemove in removeable)
        {
            collection.general.SaveGameNames.Remove(toRemove);
        }
                
        // Trailing data after the last entry is only logged; the collection is still returned.
        if(iStream.ReadByte() != -1)
        {
            Debug.LogError("End of stream expected");
        }

        iStream.Close();

        return collection;
    }

    /// <summary>
    /// Writes to the file named by the save's own fileName.
    /// </summary>
    public static void SaveToDisk(this SaveFile savefile)
    {
        WriteToFile(savefile.fileName, savefile);
    }

    public static void Delete (this SaveFile savefile)
    {
        DeleteFile(savefile.fileName);
    }

    /// <summary>
    /// Items always go to items.bin.
    /// </summary>
    public static void SaveitemsToDisk(this SaveData.ItemJson itemJson)
    {
        WriteItemsToFile("items.bin",itemJson);
    }
    /// <summary>
    /// Forwards to WriteConfigToFile, which always writes config.bin.
    /// </summary>
    public static void SaveConfigToDisk(this SaveData.Config config)
    {
        WriteConfigToFile(config);
    }
}
