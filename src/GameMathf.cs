/*
 * Static numeric and string helpers: unsigned interpolation, integer powers, per-mille conversion,
 * a per-ID random roll, type-based default values and a DES/Base64 string cipher. RandomOn keeps
 * its last result per ID in a static dictionary shared by all callers, so rolls with the same ID
 * depend on call order. EncryptDES and DecryptDES share the IV field and key default, and need the
 * same key to round-trip.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public struct GameMathf
{
    /// <summary>
    /// Last RandomOn result per randomID; it is never cleared, so it lasts for the whole process.
    /// </summary>
    private static Dictionary<int, bool> m_LastRandomDict = new Dictionary<int, bool>();
    public static ulong Lerp(ulong from, ulong to, float t)
    {
        // When to is below from the unsigned difference wraps, and the long cast turns it back
        // into the negative gap: from 20 to 10 gives -10.
        var v = (long)(to - from) * Mathf.Clamp01(t);
        // Rounds toward to: from 10 to 20 with t 0.25 gives 2.5, ceiling 3, result 13; from 20 to
        // 10 gives -2.5, floor -3, and adding its wrapped ulong yields 17.
        var v1 = (to > from)?(long)Math.Ceiling(v):(long)Math.Floor(v);
        return from + (ulong)v1;
    }
    public static long Pow(int f, int pow)
    {
        var v = 1L;
        // A pow of zero or less skips the loop and returns 1.
        while (pow-- > 0)
        {
            v *= f;
        }
        return v;
    }

    public static double Ceil( double f )
    {
        return Math.Ceiling(f);
    }

    public static float Permillage( int val )
    {
        return (float)(val * 0.001);
    }
    public static int InversePermillage( float val )
    {
        return (int)(val * 1000);
    }

    public static bool RandomOn( float rate, int randomID = -1 )
    {
        bool rb = false;
        float f = UnityEngine.Random.Range(0f, 1f);
        if (f < rate)
        {
            // With a real ID, a success right after a success for that ID becomes a failure, so a
            // roll that always passes alternates true, false, true for that ID.
            if (randomID != -1 && m_LastRandomDict.ContainsKey(randomID) && m_LastRandomDict[randomID])
            {
                rb = false;
            }else{
                rb = true;
            }
        }
        // Failures are stored too, which unblocks the next roll; ID -1 is written here but never
        // read as a gate.
        m_LastRandomDict[randomID] = rb;
        return rb;
    }

    public static T ConvertNullType<T>()
    {
        T tempT;
        if (typeof(T) == typeof(string))
        {
            tempT = (T)(object)string.Empty;
        }
        else if (typeof(T) == typeof(int) || typeof(T) == typeof(uint) 
            || typeof(T) == typeof(long) || typeof(T) == typeof(ulong)
            || typeof(T) == typeof(float) || typeof(T) == typeof(short)
            || typeof(T) == typeof(decimal))
        {
            tempT = default(T);
        }
        else if(typeof(T) == typeof(bool))
        {
            tempT = (T)(object)false;
        }
        else
        {
            // Any other T gets a null cast, which gives null for reference types.
            tempT = (T)(object)null;
        }
        return tempT;
    }

    private static string m_IV = "1234567812345678";
    private const string DEF_KEY = "12345678";
    public static string EncryptDES(string encryptString, string encryptKey = DEF_KEY)
    {
        try
        {
            // Only the first eight characters form the key; a shorter key throws here and the
            // catch hands the input back.
            byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] rgbIV = Encoding.UTF8.GetBytes(m_IV);
            byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
            dCSP.Mode = CipherMode.CBC;
            dCSP.Padding = PaddingMode.PKCS7;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Convert.ToBase64String(mStream.ToArray());
        }
        catch
        {
            // Any exception returns the plaintext unchanged.
            return encryptString;
        }
    }

    /// <summary>
    /// 解密数据
    /// </summary>
    /// <param name="decryptString"></param>
    /// <param name="decryptKey"></param>
    /// <returns></returns>
    public static string DecryptDES(string decryptString, string decryptKey = DEF_KEY)
    {
        try
        {
            byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
            byte[] rgbIV = Encoding.UTF8.GetBytes(m_IV);
            // Input that is not Base64 throws here, and the catch returns it as given.
            byte[] inputByteArray = Convert.FromBase64String(decryptString);
            DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
            DCSP.Mode = CipherMode.CBC;
            DCSP.Padding = PaddingMode.PKCS7;
            MemoryStream mStream = new MemoryStream();
            CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cStream.Write(inputByteArray, 0, inputByteArray.Length);
            cStream.FlushFinalBlock();
            return Encoding.UTF8.GetString(mStream.ToArray());
        }
        catch
        {
            return decryptString;
        }
    }
}
