// Stand-in for the Unity engine: AndroidJavaObject and AndroidJavaClass, the Java side of the
// phone reached through JNI (com.unity3d.player.UnityPlayer and the game's own activity class:
// ads, analytics, billing).
// There is no Java here. Every call is printed on standard output as one line,
//   [Android] <class>.<kind of call> <method>(<arguments by ToString>)
// and answered plainly: a call that returns an AndroidJavaObject gives a new object standing for
// the answer (an instance of the class for "getInstance", else "<class>.<member>"), any other
// return type gives default(T), a void call does nothing more.
// Billing answers unpaid: a purchase never completes and a restore finds nothing, because nothing
// here ever calls back into the game; the store's product data comes from the host
// (stubs/Player/Store.cs).
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private readonly string m_ClassName;

		/// <summary>
		/// Stands for a new Java object of the class; the constructor's arguments are not used.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			m_ClassName = className;
		}

		public void Call(string methodName, params object[] args)
		{
			Print("Call", methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Print("Call", methodName, args);
			return Answer<T>(methodName);
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Print("CallStatic", methodName, args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			Print("CallStatic", methodName, args);
			return Answer<T>(methodName);
		}

		public T GetStatic<T>(string fieldName)
		{
			Console.WriteLine("[Android] " + m_ClassName + ".GetStatic " + fieldName);
			return Answer<T>(fieldName);
		}

		public override string ToString()
		{
			return m_ClassName;
		}

		private void Print(string kind, string methodName, object[] args)
		{
			StringBuilder line = new StringBuilder();
			line.Append("[Android] ").Append(m_ClassName).Append('.').Append(kind).Append(' ');
			line.Append(methodName).Append('(');
			if (args != null)
			{
				for (int i = 0; i < args.Length; i++)
				{
					if (i > 0)
					{
						line.Append(", ");
					}
					line.Append(args[i] == null ? "null" : Convert.ToString(args[i], CultureInfo.InvariantCulture));
				}
			}
			line.Append(')');
			Console.WriteLine(line.ToString());
		}

		private T Answer<T>(string memberName)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				string answerName = memberName == "getInstance" ? m_ClassName : m_ClassName + "." + memberName;
				return (T)(object)new AndroidJavaObject(answerName);
			}
			return default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
			: base(className)
		{
		}
	}
}
