/*
 * Static game helpers: big-number formatting with letter suffixes, unsigned arithmetic that avoids
 * wraparound, effect and floating-label spawning, time and string formatting, coin-drop splitting,
 * parsing, reflection copy and MD5 hashing. All FormatNum overloads reduce the value to a digit
 * string and share one suffix table. The fly-label helpers read prefabs from ConfManager and
 * parent clones under FightController's effect container, so both singletons must exist before
 * they are called. Spawned effects are removed either by their own AutoDestroy or by one added
 * here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

public class GameTools
{
    /// <summary>
    /// Indexed by digit count minus four; each suffix appears three times because it covers three
    /// digit counts, so four to six digits map to K and seven to nine to M.
    /// </summary>
    private static string[] m_CharDataArray = {"K", "K", "K", "M", "M", "M", "B", "B", "B", "T", "T", "T", "aa", "aa", "aa", "bb","bb","bb", "cc","cc","cc","dd","dd","dd","ee","ee","ee","ff","ff","ff","gg","gg","gg","hh","hh","hh", "ii","ii","ii", "jj","jj","jj", "kk","kk","kk", "ll","ll","ll", "mm","mm","mm", "nn","nn","nn", "oo","oo","oo", "pp","pp","pp", "qq","qq","qq", "rr","rr","rr", "ss","ss","ss", "tt","tt","tt", "uu","uu","uu", "vv","vv","vv", "ww","ww","ww", "xx","xx","xx", "yy","yy","yy", "zz","zz","zz", "aaa", "aaa", "aaa", "bbb", "bbb", "bbb", "ccc", "ccc", "ccc", "ddd", "ddd", "ddd", "eee", "eee", "eee", "fff", "fff", "fff", "ggg", "ggg", "ggg", "hhh", "hhh", "hhh", "iii", "iii", "iii", "jjj", "jjj", "jjj", "kkk", "kkk", "kkk", "lll", "lll", "lll", "mmm", "mmm", "mmm", "nnn", "nnn", "nnn", "ooo", "ooo", "ooo", "ppp", "ppp", "ppp", "qqq", "qqq", "qqq", "rrr", "rrr", "rrr", "sss", "sss", "sss", "ttt", "ttt", "ttt", "uuu", "uuu", "uuu", "vvv", "vvv", "vvv", "www", "www", "www", "xxx", "xxx", "xxx", "yyy", "yyy", "yyy", "zzz", "zzz", "zzz" };
    public static string FormatNum(int num)
    {
        // Negation happens in long, so int.MinValue still yields its positive magnitude.
        return num < 0 ? "-" + FormatNum((ulong)-(long)num) : FormatNum((ulong)num);
    }
        
    public static string FormatNum(double num )
    {
        // The N format gives grouped two-decimal text; removing commas and everything from the
        // last dot leaves the integer digits, so 1234567.891 becomes 1234567.
        string sstr = num.ToString("N", CultureInfo.InvariantCulture);
        sstr = sstr.Replace(",", "");
        sstr = sstr.Substring(0, sstr.LastIndexOf("."));
        int c = sstr.Length - 4;
        if (c >= 0)
        {
            string str = m_CharDataArray[c];
            int index = sstr.Length - (c / 3 + 1) * 3;
            return sstr.Substring(0, index) + "." + sstr.Substring(index, 2) + str;
        }
        // Below 1000 the number is printed in full with the current culture, decimals included.
        return num.ToString();
    }
    public static string FormatNum(ulong num)
	{
        string sstr = num.ToString();
        int c = sstr.Length - 4;
        if (c >= 0)
        {
            string str = m_CharDataArray[c];
            // Keeps one to three leading digits plus two more after the dot, truncating rather
            // than rounding: 12399 has five digits, c 1, suffix K, index 2, giving 12.39K; 1234567
            // gives 1.23M.
            int index = sstr.Length - (c / 3 + 1) * 3;
            return sstr.Substring(0, index) + "." + sstr.Substring(index, 2) + str;
        }
        return num.ToString();
	}


    public static string UrlEncode(string str)
    {
        StringBuilder sb = new StringBuilder();
        byte[] byStr = System.Text.Encoding.UTF8.GetBytes(str);
        for (int i = 0; i < byStr.Length; i++)
        {
            // Every UTF-8 byte is escaped as lower-case hex, letters included, so a becomes %61.
            sb.Append(@"%" + byStr[i].ToString("x2"));
        }
        return (sb.ToString());
    }

    public static int AddNum(int v0, int v1)
    {
        return v0 + v1;
    }
    public static ulong AddNum(ulong v0, ulong v1)
    {
        return v0 + v1;
    }
    public static float DivNum(ulong v0, ulong v1)
    {
        // A zero divisor yields infinity or NaN instead of an exception.
        return ((float)v0 / (float)v1);
    }
    public static ulong SubNum(ulong v0, ulong v1)
    {
        return (v0 > v1) ? v0 - v1 : 0;
    }


    /// <summary>
    /// 乘以小数 返回整数
    /// </summary>
    /// <param name="v0"></param>
    /// <param name="v1"></param>
    /// <returns></returns>
    public static ulong MulNum(ulong v0, float v1)
    {
        // The product is computed in float and then truncated toward zero.
        return (ulong)(v0 * v1);
    }
	public static bool diffSpan(ulong v0, ulong v1, int span)
	{
		if (v0 > v1) {
			// Subtracting the smaller from the larger avoids unsigned wraparound; a gap equal to
			// span counts as not differing.
			return (v0 - v1) > (ulong)span;
		}else{
			return (v1 - v0) > (ulong)span;
		}
	}
	public static void PlayVfx(string effPrefabID, Vector3 worldPos)
	{
		// A missing resource yields null, which the overload below ignores.
		var effGO = Resources.Load(effPrefabID) as GameObject;
        PlayVfx(effGO, worldPos);
	}
	public static void PlayVfx(GameObject effGO, Vector3 worldPos)
	{
        PlayVfx(effGO, worldPos, Quaternion.identity);
	}

    public static float PlayVfx(GameObject effGO, Vector3 worldPos, Quaternion worldRot)
    {
        if (null == effGO)
        {
            return 0;
        }
        float time = 0;
        var effGoClone = UnityEngine.Object.Instantiate(effGO) as GameObject;
        effGoClone.transform.position = worldPos;
        effGoClone.transform.rotation = worldRot;
        // The returned time is read from the source prefab's KouHPTime, not the clone's, and stays
        // 0 when it is absent.
        KouHPTime khp = effGO.GetComponent<KouHPTime>();
        if ( null != khp )
        {
            time = khp.m_Time;
        }
        AutoDestroy ad = effGoClone.GetComponent<AutoDestroy>();
        //有自动销毁脚本的 不自动销毁
        if (null != ad)
        {
            return time;
        }
        // Lifetime comes from the first ParticleSystem in the hierarchy, or 0.3 seconds when there
        // is none.
        var ps = effGoClone.GetComponentInChildren<ParticleSystem>();
        float duration = 0.3f;
        if (null != ps)
        {
            duration = ps.duration;
            ps.Play();
        }
        var ad1 = effGoClone.AddComponent<AutoDestroy>();
        ad1.duration = duration;
        return time;
    }
    public static void AddFlyLabel(ulong num, float ls = 1, float xPosOffset = 20, string info = null)
    {
        _AddFlyLabel(SingletonMonoBehaviour<ConfManager>.Instance.m_EffectLabelPrefabGO, num, ls, xPosOffset, info);
    }

    public static void AddCoinFlyLabel(GameObject effobj, Vector3 pos, ulong num = 0, float ls = 1, float xposOffset = 20)
    {
        var gobj = UnityEngine.Object.Instantiate(effobj) as GameObject;
        gobj.transform.position = pos;
        // Position is set before parenting, so the world position is kept; the random offset then
        // moves it along its own up axis by 0 to xposOffset.
        gobj.transform.parent = SingletonMonoBehaviour<FightController>.Instance.effectContainerTF;
        float xpos = UnityEngine.Random.Range(0, xposOffset);
        gobj.transform.localScale = Vector3.one * ls;
        gobj.transform.Translate(Vector3.up * xpos, UnityEngine.Space.Self);
        gobj.GetComponent<FlushLabel>().info = "+" + GameTools.FormatNum(num);
    }
    public static void AddRewardFlyLabel(ulong num)
    {
        _AddFlyLabel(SingletonMonoBehaviour<ConfManager>.Instance.m_EffectPVPRewardPrefabGO, num);
    }
    private static void _AddFlyLabel(GameObject effGO, ulong num, float ls = 1, float xPosOffset = 20, string info = null)
	{
		var gobj = UnityEngine.Object.Instantiate(effGO) as GameObject;
		// Parenting comes first so the scale and position below are local to the effect container;
		// x is random within plus or minus xPosOffset and y is fixed at 300.
		gobj.transform.parent = SingletonMonoBehaviour<FightController>.Instance.effectContainerTF;
        gobj.transform.localScale = Vector3.one * ls;
		var xoffsetRandom = UnityEngine.Random.Range(-xPosOffset, xPosOffset);
		gobj.transform.localPosition = new Vector3(xoffsetRandom, 300, 0);
        gobj.GetComponent<FlushLabel>().info = info;
		gobj.GetComponent<FlushLabel>().number = num;
	}
    public static TimeSpan second2Timespan(float second)
    {
        // A tick is 100 ns, ten million per second, so 1.5 seconds becomes 15,000,000 ticks.
        return new TimeSpan((long)(second * 10000000));
    }

    public static string Format2TimeStr(int second)
    {
        int hour = second / 3600;
        int min = (second % 3600) / 60;
        int sec = (second % 3600) % 60;
        // Hours are dropped when zero, minutes only when hours and minutes are both zero, seconds
        // always shown: 3725 gives 01:02:05, 65 gives 01:05, 5 gives 05.
        return ftstr(hour,":") + ftstr(min,":", (hour <= 0)) + ftstr(sec, "", false);
    }
	public static string Format2TimeStr(TimeSpan tspan)
	{
		// TotalHours keeps counting past a day, so 26 hours prints as 26 rather than 02.
		return ftstr ((int)tspan.TotalHours, ":")+ftstr (tspan.Minutes,":",((int)tspan.TotalHours<=0))+ftstr(tspan.Seconds,"",false);
	}
	private static string ftstr(int d, string aft="", bool zf = true)
	{
		// With zf set, zero or negative parts vanish; otherwise single digits get a leading zero
		// and larger values print in full.
		if (0 >= d && zf)return string.Empty;
		return d>9?d+aft:"0"+d+aft;
	}

    /// <summary>
    /// 0.1秒为单位的时间转为秒
    /// </summary>
    /// <param name="secs"></param>
    /// <returns></returns>
    public static string FormatSecTime(int secs)
    {
        // 125 tenths become 12.5 followed by the seconds suffix.
        return (secs / 10) + "." + (secs%10) + "秒" ;
    }

    public static int PlayDropCoins(Vector3 pos, ulong dropNumber)
    {
        // Unity's integer Random.Range excludes its maximum, so the divisor is always 4; dp2 is
        // kept at least 1 so small drops still divide.
        var dp2 = dropNumber / (ulong)UnityEngine.Random.Range(4, 5);
        dp2 = (dp2 < 1) ? (ulong)1 : dp2;
        int num = (int)(dropNumber / dp2);
        for (int i = 0; i < num; ++i )
        {
            if (i == num - 1)
            {
                // The last coin also carries the remainder so the coins sum to dropNumber: 11
                // gives dp2 2, num 5, coins 2, 2, 2, 2 and 3.
                dp2 += (dropNumber % dp2);
                CoinDropItem.Create(dp2, pos);
            }else
            {
                CoinDropItem.Create(dp2, pos);
            }
        }
        // A drop of 0 spawns nothing and returns 0; 3 gives three coins of 1.
        return num;
    }

    /// <summary>
    /// 拆分字符串 
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static List<int> SplitString(string str, string sp = ",")
    {
        List<int> list = new List<int>();
        string[] ss = str.Split(new string[]{sp}, StringSplitOptions.None);
        for (int i = 0; i < ss.Length; ++i)
        {
            // Empty pieces are skipped, so "1,,2," gives [1, 2]; a non-numeric piece makes
            // int.Parse throw.
            if (!(string.IsNullOrEmpty(ss[i])))
            {
                list.Add(int.Parse(ss[i]));
            }
        }
        return list;
    }
    public static string JoinToString(int[] ary)
    {
        string str = string.Empty;
        for (int i = 0; i < ary.Length; ++i)
        {
            // Comma-joined without a trailing separator, the format SplitString reads back; an
            // empty array gives an empty string.
            str += ary[i];
            if (i < ary.Length - 1)
            {
                str += ",";
            }
        }
        return str;
    }
    public static string JoinToString(List<int> ary)
    {
        string str = string.Empty;
        for (int i = 0; i < ary.Count; ++i)
        {
            str += ary[i];
            if (i < ary.Count - 1)
            {
                str += ",";
            }
        }
        return str;
    }

    public static DateTime Parse2DateTime(string str)
    {
        double v = 0;
        if (double.TryParse(str, out v))
        {
            // Any string that parses as a number is taken as a tick count, not as a date.
            return new DateTime((long)v);
        }
        else
        {
            if (str.Equals(string.Empty))
            {
                return new DateTime();
            }
            // Other text is parsed with zh-cn conventions and throws when it cannot be parsed.
            return DateTime.Parse(str, new CultureInfo("zh-cn", true));
        }
    }

    /// <summary>
    /// 复制值
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    public static bool CopyObjectValue(object source, object target)
    {
        if (source == null || target == null)
        {
            return false;
        }
        if (source.GetType() != target.GetType())
        {
            return false;
        }
        // GetFields returns public fields only, static ones included, so properties and private
        // fields are skipped; reference fields end up shared, not cloned.
        FieldInfo[] fields = source.GetType().GetFields();
        foreach (FieldInfo fi in fields)
        {
            fi.SetValue(target, fi.GetValue(source));
        }
        return true;
    }

    public static void PlayUIvfx(GameObject effGO, Transform parent, float time, Vector3 newPos)
    {
        var effGoClone = UnityEngine.Object.Instantiate(effGO) as GameObject;
        effGoClone.transform.parent = parent;
        // The clone takes the parent's own local scale, and is destroyed after time seconds.
        effGoClone.transform.localScale = parent.localScale;
        effGoClone.transform.localPosition = newPos;
        UnityEngine.Object.Destroy(effGoClone, time);
    }
    /// <summary>
    /// 找图集中精灵的来自哪个图集
    /// </summary>
    /// <param name="spritename"></param>
    /// <returns></returns>
    public static UIAtlas FindAtlas(string spritename)
    {
        // First atlas in configured order that contains the sprite, or null.
        return SingletonMonoBehaviour<ConfManager>.Instance.m_AtlasList.Find(x => x.GetSprite(spritename) != null);
    }

    /// <summary>
    /// 生成md5 字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string MD5(string str)
    {
        MD5 md5 = new MD5CryptoServiceProvider();
        byte[] data = Encoding.UTF8.GetBytes(str);
        byte[] result = md5.ComputeHash(data);
        string ret = BitConverter.ToString(result);
        ret = ret.ToLower();
        // The result is 32 lower-case hex characters without separators.
        ret = ret.Replace("-", "");
        return ret;
    }
}
