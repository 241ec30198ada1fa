// Stand-in for the Android device side (AndroidJavaClass/AndroidJavaObject) and for the social
// sign-in service (Social), which are not rebuilt. The Java side's static payWrapper object records
// and prints each call; its billing answers every Unity_Order unpaid, as the Java side would, by
// sending PayFail with the item index to the object named StoreLib on the next frame. Only a test's
// own call (answersPaid, visible to the tests alone) makes it answer paid. No user is signed in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		static readonly AndroidJavaObject payWrapper = new AndroidJavaObject("payWrapper");
		internal static bool answersPaid;
		/// <summary>Each call made on the Java side, as "object.method(arguments)".</summary>
		public static readonly List<string> calls = new List<string>();
		readonly string javaName;

		internal AndroidJavaObject(string javaName) { this.javaName = javaName; }

		internal static void Reset() { calls.Clear(); answersPaid = false; }

		void Record(string methodName, object[] args)
		{
			string call = javaName + "." + methodName + "(" + string.Join(", ", args.Select(a => Convert.ToString(a))) + ")";
			calls.Add(call);
			Engine.Print("[Android] " + call);
		}

		public void Call(string methodName, params object[] args)
		{
			Record(methodName, args);
			if (this == payWrapper && methodName == "Unity_Order") Engine.Post("StoreLib", answersPaid ? "PaySucceed" : "PayFail", Convert.ToString(args[0]));
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return fieldName == "payWrapper" ? (FieldType)(object)payWrapper : default(FieldType);
		}

		public void CallStatic(string methodName, params object[] args) { Record(methodName, args); }

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Record(methodName, args);
			return default(ReturnType);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class Social
	{
		sealed class NoUser : ILocalUser
		{
			public string id { get { return string.Empty; } }
		}

		public static ILocalUser localUser { get; } = new NoUser();

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			Engine.Print("[Social] report " + achievementID + " at " + progress + ": no signed-in user");
			callback(false);
		}

		public static void ShowAchievementsUI() { Engine.Print("[Social] achievements UI: no signed-in user"); }

		public static void ShowLeaderboardUI() { Engine.Print("[Social] leaderboard UI: no signed-in user"); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement
	{
	}

	public interface ILocalUser
	{
		string id { get; }
	}
}
