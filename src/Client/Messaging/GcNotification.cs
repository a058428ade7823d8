/*
 * Raises GcDone after garbage collections using finalizable sentinels. The first subscription
 * creates one sentinel for generation 0 and one for generation 2, and each finalizer calls the
 * handlers with its generation once the sentinel has reached it.
 */
using System;
using System.Threading;

namespace Client.Messaging
{
	internal static class GcNotification
	{
		static Action<int> _gcDone;

		internal static event Action<int> GcDone
		{
			add
			{
				if (_gcDone == null)
				{
					new GenObject(0);
					new GenObject(2);
				}
				_gcDone += value;
			}
			remove
			{
				if (_gcDone != null) _gcDone -= value;
			}
		}

		sealed class GenObject
		{
			readonly int _generation;

			internal GenObject(int generation) { _generation = generation; }

			~GenObject()
			{
				if (GC.GetGeneration(this) >= _generation)
				{
					Action<int> temp = Interlocked.CompareExchange(ref _gcDone, null, null);
					if (temp != null) temp(_generation);
				}
				// Resurrects the sentinel only while handlers remain and the process is not
				// shutting down.
				if (_gcDone != null && !AppDomain.CurrentDomain.IsFinalizingForUnload() && !Environment.HasShutdownStarted)
				{
					if (_generation == 0)
					{
						new GenObject(0);
						return;
					}

					GC.ReRegisterForFinalize(this);
				}
			}
		}
	}
}
