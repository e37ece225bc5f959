// Stand-in for the Unity engine (UnityEngine): messages (Awake, Start, Update...) found by name on MonoBehaviours and sent each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		/// <summary>Marks a message sent without argument.</summary>
		internal static readonly object NoArgument = new object();

		private static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();

		/// <summary>
		/// The first declaration named methodName from the most derived class up, whatever its
		/// access; with an argument, a one-parameter method taking it, else a parameterless one.
		/// </summary>
		internal static MethodInfo Find(Type type, string methodName, object argument)
		{
			bool hasArgument = argument != NoArgument;
			Type argumentType = hasArgument && argument != null ? argument.GetType() : null;
			var key = (type, methodName, argumentType, hasArgument);
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (method.Name != methodName || method.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] parameters = method.GetParameters();
					if (hasArgument && parameters.Length == 1
						&& (argumentType == null ? !parameters[0].ParameterType.IsValueType : parameters[0].ParameterType.IsAssignableFrom(argumentType)))
					{
						found = method;
						break;
					}
					if (parameters.Length == 0 && found == null)
					{
						found = method;
					}
				}
			}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Sends a message if the behaviour declares it and gives what it returns; an exception is logged and swallowed.</summary>
		internal static object Send(MonoBehaviour behaviour, string methodName)
		{
			return Send(behaviour, methodName, NoArgument);
		}

		/// <summary>With an argument (null allowed), or NoArgument.</summary>
		internal static object Send(MonoBehaviour behaviour, string methodName, object argument)
		{
			MethodInfo method = Find(behaviour.GetType(), methodName, argument);
			return method != null ? Invoke(behaviour, method, argument) : null;
		}

		/// <summary>Calls a parameterless method by name (Invoke, StartCoroutine); a missing one is logged.</summary>
		internal static object Call(MonoBehaviour behaviour, string methodName)
		{
			MethodInfo method = Find(behaviour.GetType(), methodName, NoArgument);
			if (method == null)
			{
				EngineHost.Host.WriteLog("Method " + behaviour.GetType().Name + "." + methodName + " couldn't be called: no such method.");
				return null;
			}
			return Invoke(behaviour, method, NoArgument);
		}

		private static object Invoke(MonoBehaviour behaviour, MethodInfo method, object argument)
		{
			object[] arguments = method.GetParameters().Length == 0 ? null : new[] { argument == NoArgument ? null : argument };
			try
			{
				return method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
			}
			catch (Exception exception)
			{
				EngineHost.Host.WriteLog(exception.ToString());
				return null;
			}
		}

		#region Frame phases

		/// <summary>Start, once, for active and enabled behaviours that have not started.</summary>
		internal static void RunStart()
		{
			bool started = true;
			while (started)
			{
				started = false;
				foreach (MonoBehaviour behaviour in MonoBehaviour.s_all.ToArray())
				{
					if (!behaviour.m_started && behaviour.m_isEnabled && !behaviour.m_destroyed)
					{
						behaviour.m_started = true;
						started = true;
						// A Start that is a coroutine runs as one.
						IEnumerator routine = Send(behaviour, "Start") as IEnumerator;
						if (routine != null)
						{
							behaviour.StartCoroutine(routine);
						}
					}
				}
			}
		}

		/// <summary>Update or LateUpdate to started, active and enabled behaviours.</summary>
		internal static void RunUpdate(string methodName)
		{
			foreach (MonoBehaviour behaviour in MonoBehaviour.s_all.ToArray())
			{
				if (behaviour.m_started && behaviour.m_isEnabled && !behaviour.m_destroyed)
				{
					Send(behaviour, methodName);
				}
			}
		}

		/// <summary>
		/// The cameras render: OnPreCull to the started, enabled behaviours on each active and
		/// enabled camera's object (nothing is drawn, so OnRenderImage has no image to get).
		/// </summary>
		internal static void RunPreCull()
		{
			foreach (Camera camera in Object.FindAllLive<Camera>())
			{
				if (!camera.isActiveAndEnabled)
				{
					continue;
				}
				foreach (MonoBehaviour behaviour in camera.GetComponents<MonoBehaviour>())
				{
					if (behaviour.m_started && behaviour.m_isEnabled && !behaviour.m_destroyed)
					{
						Send(behaviour, "OnPreCull");
					}
				}
			}
		}

		/// <summary>A message to every awakened behaviour on an active object (OnApplicationQuit).</summary>
		internal static void SendToAll(string methodName)
		{
			foreach (MonoBehaviour behaviour in MonoBehaviour.s_all.ToArray())
			{
				if (behaviour.m_awakened && !behaviour.m_destroyed && behaviour.gameObject.activeInHierarchy)
				{
					Send(behaviour, methodName);
				}
			}
		}

		#endregion
	}
}
