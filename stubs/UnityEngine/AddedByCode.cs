// Part of the engine stand-in's placeholders: the component types that the game's code adds and initialises itself
// when they are missing ("get, else add and Init": a method that adds T and calls T's Init). A scene or prefab does not
// hold those, so GetComponent gives no blank one of them. Read once from the code's own method bodies.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class AddedByCode
	{
		static readonly Dictionary<Assembly, HashSet<Type>> found = new Dictionary<Assembly, HashSet<Type>>();

		internal static bool Has(Type type)
		{
			HashSet<Type> types;
			lock (found)
			{
				if (!found.TryGetValue(type.Assembly, out types))
				{
					found[type.Assembly] = types = Scan(type.Assembly);
				}
			}
			return types.Contains(type);
		}

		static HashSet<Type> Scan(Assembly assembly)
		{
			HashSet<Type> types = new HashSet<Type>();
			Type[] all;
			try
			{
				all = assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				all = Array.FindAll(e.Types, t => t != null);
			}
			const BindingFlags any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in all)
			{
				foreach (MethodBase m in t.GetMethods(any))
				{
					Scan(m, types);
				}
			}
			return types;
		}

		// The calls of one method body: the component types it adds (AddComponent<T>, AddComponentIfNotExist<T>) and the
		// types whose Init it calls.
		static void Scan(MethodBase method, HashSet<Type> types)
		{
			byte[] il;
			try
			{
				il = method.GetMethodBody()?.GetILAsByteArray();
			}
			catch (Exception)
			{
				return;
			}
			if (il == null)
			{
				return;
			}
			List<Type> added = new List<Type>();
			List<Type> inits = new List<Type>();
			for (int i = 0; i + 4 < il.Length; i++)
			{
				// call / callvirt with a method token (MethodDef, MemberRef, MethodSpec)
				if ((il[i] != 0x28 && il[i] != 0x6F) || (il[i + 4] != 0x06 && il[i + 4] != 0x0A && il[i + 4] != 0x2B))
				{
					continue;
				}
				MethodBase called;
				try
				{
					called = method.Module.ResolveMethod(BitConverter.ToInt32(il, i + 1),
						method.DeclaringType.IsGenericType ? method.DeclaringType.GetGenericArguments() : null,
						method.IsGenericMethod ? method.GetGenericArguments() : null);
				}
				catch (Exception)
				{
					continue;
				}
				if (called.IsGenericMethod && called.Name.Contains("AddComponent") && !called.GetGenericArguments()[0].IsGenericParameter)
				{
					added.Add(called.GetGenericArguments()[0]);
				}
				else if (called.Name == "Init" && called.DeclaringType != null)
				{
					inits.Add(called.DeclaringType);
				}
			}
			foreach (Type t in added)
			{
				if (inits.Exists(d => d.IsAssignableFrom(t)))
				{
					types.Add(t);
				}
			}
		}
	}
}
