/*
 * Provides a static Initialize method whose empty body makes each call return immediately without
 * any effect.
 */
using Messaging;

namespace Core
{
	internal class Bootstrap
	{
		internal static void Initialize()
		{
		}
	}
}
