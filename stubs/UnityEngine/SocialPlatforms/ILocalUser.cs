// Stand-in for the engine's signed-in player interface (UnityEngine.SocialPlatforms.ILocalUser).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}
}
