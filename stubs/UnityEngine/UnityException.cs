// Stand-in for the Unity engine's UnityException: the exception type the engine throws.
using System;

namespace UnityEngine
{
	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
