// Stand-in for the 360 sign-in SDK (a sign-in service): DoLogin signs in the account that the
// SDK360_ACCOUNT setting names (the game server stand-in's seeded account when unset; an empty value
// is a failed sign-in); the installed package's name and signature; toasts are printed.
using System;

public static class SDK360Listener
{
	public static event Action<string> onLoginIn;
	public static event Action<string> onLogOut;
	internal static void RaiseLogin(string account) { onLoginIn?.Invoke(account); }
	public static void RaiseLogOut(string result) { onLogOut?.Invoke(result); }
}

public static class SDK360Binding
{
	public const string SeededAccount = "360_10001";
	public const string InstalledPackageName = "com.example.tapgame";
	public const string InstalledSignature = "5f2a9c0e7b";

	public static void InitAndroid() {}
	public static void DoLogin()
	{
		SDK360Listener.RaiseLogin(Environment.GetEnvironmentVariable("SDK360_ACCOUNT") ?? SeededAccount);
	}
	public static string PackageName() { return InstalledPackageName; }
	public static string SigNature() { return InstalledSignature; }
	public static void ShowToast(string text) { Console.WriteLine("Toast: " + text); }
}
