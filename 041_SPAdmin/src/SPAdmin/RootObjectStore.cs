using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using RemoteService;
using System.Diagnostics;
using SPAdmin;
using SPAdmin.Reflection.Creating;

static class RootObjectStore
{
    static bool UseCashing = new GlobalSettings().UseCashing;

    public static string NextAvailableFileName(string Path)
    {
        if (!Directory.Exists(Path))
            Directory.CreateDirectory(Path);

        string folderName = "Account_0";
        int counter = 5;
        while (File.Exists(System.IO.Path.Combine(Path, folderName + @"catalog.xml")))
        {
            string[] parts = folderName.Split('_');
            int prevnumber = Convert.ToInt32(parts[1]);
            string number = new string('0', counter - prevnumber.ToString().Length);

            folderName = "Account_" + number + ++prevnumber;
        }
        return folderName;
    }

    // Singleton for securing reference equality type FarmRootObject
    static readonly Dictionary<string, FarmRootObject> _instances = new Dictionary<string, FarmRootObject>();

    public static bool SaveBinary(FarmRootObject obj, string Path)
    {
        if (!Directory.Exists(System.IO.Path.GetDirectoryName(Path)))
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
        
        BinaryFormatter serial = new BinaryFormatter();
        FileStream stream = null;

        try
        {
            stream = File.OpenWrite(Path);
            serial.Serialize(stream, obj);
            Trace.WriteLine("New catalog is saved in " + Path);
        }
        catch (Exception e)
        {
            Trace.WriteLine("Error at saving new catalog: " + e.ToString());
            return false;
        }
        finally
        {
            if (stream != null)
                stream.Close();
        }

        if (UseCashing)
        {
            _instances.Remove(Path);
            _instances.Add(Path, obj);
        }

        return true;
    }
    public static bool SaveCompressed(FarmRootObject obj, string Path)
    {
        if (!Directory.Exists(System.IO.Path.GetDirectoryName(Path)))
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));

        BinaryFormatter serial = new BinaryFormatter();

        try
        {
            using (var memoryStream = new MemoryStream())
            {
                memoryStream.Seek(0, SeekOrigin.Begin);

                using (FileStream File = new FileStream(Path, FileMode.Create, 
                                            FileAccess.ReadWrite))
                {
                    using (GZipStream Zip = new GZipStream(memoryStream, CompressionMode.Compress, true))
                    {
                        serial.Serialize(Zip, obj);
                    }
                    File.Write(memoryStream.ToArray(), 0, (int)memoryStream.Length);
                }
            }
            
            Trace.WriteLine("New catalog is saved in " + Path);
        }
        catch (Exception e)
        {
            Trace.WriteLine("Error at saving new catalog: " + e.ToString());
            return false;
        }

        if (UseCashing)
        {
            _instances.Remove(Path);
            _instances.Add(Path, obj);
        }

        return true;
    }
    public static FarmRootObject LoadBinary(string Path)
    {            
        if (UseCashing)
        {
            FarmRootObject cashedObj = null;
            if (_instances.TryGetValue(Path, out cashedObj))
            return cashedObj;
        }
    
        BinaryFormatter serial = new BinaryFormatter();
        FileStream stream = null;
        try
        {
            stream = File.OpenRead(Path);
            
            object readedObj = serial.Deserialize(stream);

            FarmRootObject _obj = readedObj as FarmRootObject;
            if (UseCashing && _obj != null)
                _instances.Add(Path, _obj);
            return _obj;
        }

        catch (Exception e)
        {
            Trace.WriteLine(@"Type FarmRootObject can not be converted. \n" + e.Message + @"\n" + e.StackTrace);
            return null;
        }
        finally
        {
            if (stream != null)
                stream.Close();
        }
    }
    public static FarmRootObject LoadCompressed(string Path)
    {
        if (UseCashing)
        {
            FarmRootObject cashedObj = null;
            if (_instances.TryGetValue(Path, out cashedObj))
                return cashedObj;
        }

        BinaryFormatter serial = new BinaryFormatter();
        
        try
        {
            using (FileStream File = new FileStream(Path, FileMode.Open,
                                        FileAccess.Read))
            {
                using (GZipStream Zip = new GZipStream(File, CompressionMode.Decompress))
                {
                    object readedObj = serial.Deserialize(Zip);
                    FarmRootObject _obj = readedObj as FarmRootObject;

                    if (UseCashing && _obj != null)
                        _instances.Add(Path, _obj);
                    return _obj;
                }
            }
        }
        catch (Exception e)
        {
            Trace.WriteLine(@"Type FarmRootObject can not be converted. \n" + e.Message + @"\n" + e.StackTrace);
            return null;
        }
    }

    public static bool IsCachingEnabled()
    {
        return UseCashing;
    }
    public static void SetCachingEnabled(bool x)
    {
        UseCashing = x;

        if (!x) // Clears cached data description
            _instances.Clear();

        GC.Collect();

    }
}
