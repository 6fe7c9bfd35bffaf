// Stand-in for the Unity engine's UnityEventBase: the persistent listeners wired on an object as the
// inspector does (target, method name, optional fixed argument), called by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	[Serializable]
	public abstract class UnityEventBase
	{
		[Serializable]
		internal class PersistentCall
		{
			public Object target;
			public string methodName;
			public ArgumentKind kind;
			public Object objectArgument;
			public int intArgument;
			public float floatArgument;
			public string stringArgument;
			public bool boolArgument;
		}

		internal enum ArgumentKind { EventDefined, Object, Int, Float, String, Bool }

		List<PersistentCall> persistentCalls = new List<PersistentCall>();

		public void AddPersistentListener(Object target, string methodName)
		{
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, kind = ArgumentKind.EventDefined });
		}

		public void AddPersistentListener(Object target, string methodName, object argument)
		{
			PersistentCall call = new PersistentCall { target = target, methodName = methodName };
			if (argument == null || argument is Object)
			{
				call.kind = ArgumentKind.Object;
				call.objectArgument = (Object)argument;
			}
			else if (argument is int)
			{
				call.kind = ArgumentKind.Int;
				call.intArgument = (int)argument;
			}
			else if (argument is float)
			{
				call.kind = ArgumentKind.Float;
				call.floatArgument = (float)argument;
			}
			else if (argument is string)
			{
				call.kind = ArgumentKind.String;
				call.stringArgument = (string)argument;
			}
			else if (argument is bool)
			{
				call.kind = ArgumentKind.Bool;
				call.boolArgument = (bool)argument;
			}
			else
				throw new ArgumentException("Unsupported persistent argument type " + argument.GetType().Name);
			persistentCalls.Add(call);
		}

		public abstract void RemoveAllListeners();

		protected void InvokePersistentCalls(object[] eventArgs)
		{
			PersistentCall[] calls = persistentCalls.ToArray();
			foreach (PersistentCall call in calls)
			{
				if (call.target == null)
					continue;
				object[] args;
				switch (call.kind)
				{
					case ArgumentKind.Object: args = new object[] { call.objectArgument == null ? null : call.objectArgument }; break;
					case ArgumentKind.Int: args = new object[] { call.intArgument }; break;
					case ArgumentKind.Float: args = new object[] { call.floatArgument }; break;
					case ArgumentKind.String: args = new object[] { call.stringArgument }; break;
					case ArgumentKind.Bool: args = new object[] { call.boolArgument }; break;
					default: args = eventArgs; break;
				}
				MethodInfo method = FindMethod(call.target.GetType(), call.methodName, args);
				// When no method takes the event's arguments, an event-defined listener whose
				// method takes none is still called here, whereas Unity keeps argument-less
				// listeners as a separate void mode.
				if (method == null && call.kind == ArgumentKind.EventDefined && args.Length > 0)
				{
					args = new object[0];
					method = FindMethod(call.target.GetType(), call.methodName, args);
				}
				// A listener whose method cannot be found throws here and stops the remaining
				// calls, whereas Unity leaves such a call out of the invocation list.
				if (method == null)
					throw new MissingMethodException(call.target.GetType().Name, call.methodName);
				method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		static MethodInfo FindMethod(Type type, string name, object[] args)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != args.Length)
						continue;
					bool fits = true;
					for (int i = 0; i < ps.Length && fits; i++)
						fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
					if (fits)
						return m;
				}
			}
			return null;
		}
	}
}
