/*
 * Reads files bundled as streaming assets. Deserialize gets raw bytes from LoadStreamingAsset,
 * which builds its path from GetStreamingAssetsPath and reads through a jar URL on Android or
 * straight from disk elsewhere.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class FileHelper
{
    public static Dictionary< uint, T > Deserialize<T>(string fileName)
    {
        // Returned as-is when anything throws; a missing file gives a null buffer, MemoryStream
        // then throws, and the caller gets this empty dictionary.
        Dictionary< uint, T > dic = new Dictionary<uint, T>();
        try 
        { 
            byte[] buffer = LoadStreamingAsset(fileName);
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                BinaryFormatter formatter=new BinaryFormatter();
                // The as cast gives null, not an exception, when the stored object isn't a
                // Dictionary<uint, T>.
                dic = formatter.Deserialize(stream) as Dictionary< uint, T >;
            }
        }
        catch (Exception e) 
        {
            ZMDebug.Log(e.Message);
        }
        return dic;
    }

    public static string GetStreamingAssetsPath()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return Application.streamingAssetsPath + "/";
        }
        // On Android the assets live inside the APK, so they are addressed as a jar URL.
        return "jar:file://" + Application.dataPath + "!/assets/";
    }
    public static byte[] LoadStreamingAsset( string fileName )
    {
        string subDir = GetStreamingAssetsPath();
        subDir += fileName;
        if (Application.platform == RuntimePlatform.Android)
        {
            WWW wwwFile = new WWW( subDir );
            // Spins until the request finishes, blocking the caller; an error falls through to
            // return null.
            while ( !wwwFile.isDone ) {}
            if ( string.IsNullOrEmpty( wwwFile.error ) )
            {
                return wwwFile.bytes;
            }
        }
		else if( File.Exists( subDir ) ) 
		{
			using (FileStream fs = new FileStream( subDir , FileMode.Open, FileAccess.Read ))
			{
				byte[] buffer = new byte[fs.Length+1];
				fs.Read( buffer , 0 , (int)fs.Length );
				return buffer;
			}
		}
        return null;
    }
}
