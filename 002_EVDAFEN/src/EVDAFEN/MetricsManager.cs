/*
 * Provides two analytics managers: a dummy that accepts every call and discards it, and a
 * Flurry-backed one that queues calls made before it is ready. FlurryMetricsManager.Initialize
 * touches the adapter singleton. It then asks uFuga.Instance.Delay to run, one second later, a
 * step that sets _isInitialized and replays the queue. Until then each logging method captures its
 * arguments in a closure and returns. Replayed closures call the same public methods, which then
 * forward to FlurryAdapter.
 */
using System;
using System.Collections.Generic;

namespace EVDAFEN 
{
	/// <summary>
	/// Analytics service: plain and timed events, with or without parameters. Instance is made once
	/// and picks the implementation for the platform.
	/// </summary>
	public abstract class MetricsManager
	{
		private static MetricsManager _instance;

		public static MetricsManager Instance
		{
			get
			{
				if (null == _instance)
				{
					if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
					{
						_instance = new FlurryMetricsManager();
					}
					else
					{
						_instance = new DummyMetricsManager();
					}
				}

				return _instance;
			}
		}

		public abstract bool SupportsTimedEvents { get; }

		public abstract bool SupportsEventParameters { get; }

		public abstract void Initialize();

		public abstract void LogEvent(string pLogEvent);

		public abstract void LogEvent(string pLogEvent, Dictionary<string, string> pParameters);

		public abstract void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters);

		public abstract void BeginTimedEvent(string pLogEvent);

		public abstract void EndTimedEvent(string pLogEvent);
	}

	/// <summary>
	/// Metrics manager - provides a generic API for Flurry/other metrics.  Does not support any
	/// OpenFeint-like online features which some metrics might supply.
	/// </summary>
	public class DummyMetricsManager : MetricsManager
	{
	    public DummyMetricsManager()
		{
		}

        /// <summary>
        /// Claims support for timed events and parameters although nothing is recorded, so callers
        /// take the same paths as with Flurry.
        /// </summary>
        public override bool SupportsTimedEvents 
        {
            get 
            {
                return true;
            }
        }

        public override bool SupportsEventParameters 
        {
            get 
            {
                return true;
            }
        }

        public override void Initialize()
        {
        }

        public override void LogEvent(string pLogEvent)
        {
        }

        public override void LogEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
        }

        public override void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
        }

        public override void BeginTimedEvent(string pLogEvent)
        {
        }

        public override void EndTimedEvent(string pLogEvent)
        {
        }
	}

    /// <summary>
    /// Flurry analytics.
    /// </summary>
    public class FlurryMetricsManager : MetricsManager
    {
        public FlurryMetricsManager()
        {
        }

        public override bool SupportsTimedEvents 
        {
            get 
            {
                return true;
            }
        }

        public override bool SupportsEventParameters 
        {
            get 
            {
                return true;
            }
        }

        // Requested calls before Flurry is initialized are deferred until a short delay after Initialize.
        bool _isInitialized;
        /// <summary>
        /// Filled only while _isInitialized is false and emptied once by DispatchDeferredCalls;
        /// calls queued before Initialize runs wait until then.
        /// </summary>
        List<Action> _deferredCalls = new List<Action>();

        void DispatchDeferredCalls()
        {
            // _isInitialized is already true here, so each replayed call forwards instead of
            // queueing itself again, which would also change the list during this foreach.
            foreach (Action c in _deferredCalls)
            {
                UnityEngine.Debug.Log("Dispatching deferred metrics call");
                c();
            }

            // Cleared after the loop so the closures are released and none is replayed twice.
            _deferredCalls.Clear();
        }

        public override void Initialize()
        {
            // Make sure the adapter exists
            var flurry = FlurryAdapter.Instance;

            // After a second, we treat Flurry as ready and dispatch the deferred calls.
            uFuga.Instance.Delay(1.0f, () =>
            {
                _isInitialized = true;
                DispatchDeferredCalls();
            });
        }

        public override void LogEvent(string pLogEvent)
        {
            if (!_isInitialized)
            {
                _deferredCalls.Add(() => { LogEvent(pLogEvent); });
                return;
            }

            FlurryAdapter.Instance.LogEvent(pLogEvent);
        }

        public override void LogEvent(string pLogEvent, Dictionary<string, string> pParameters)
        {
            if (!_isInitialized)
            {
                // The parameter dictionary is captured by reference, so changes the caller makes
                // before the replay appear in the logged event.
                _deferredCalls.Add(() => { LogEvent(pLogEvent, pParameters); });
                return;
            }

            // Events over ten parameters are still sent; only an error is logged.
            if (pParameters.Count > 10)
            {
                UnityEngine.Debug.LogError("More than 10 parameters sent with a metric event - unsupported by Flurry!");
            }

            FlurryAdapter.Instance.LogEvent(pLogEvent, pParameters);
        }

        public override void BeginTimedEvent(string pLogEvent, Dictionary<string, string> pParameters) {
            if (!_isInitialized)
            {
                _deferredCalls.Add(() => { BeginTimedEvent(pLogEvent, pParameters); });
                return;
            }

            if (pParameters.Count > 10)
            {
                UnityEngine.Debug.LogError("More than 10 parameters sent with a metric event - unsupported by Flurry!");
            }

            // A timed event with parameters is a LogEvent call with the timed flag set.
            FlurryAdapter.Instance.LogEvent(pLogEvent, pParameters, true);
        }

        public override void BeginTimedEvent(string pLogEvent)
        {
            if (!_isInitialized)
            {
                UnityEngine.Debug.LogWarning("Tried to call BeginTimedEvent before initializing Flurry - deferring call");
                _deferredCalls.Add(() => { BeginTimedEvent(pLogEvent); });
                return;
            }

            FlurryAdapter.Instance.LogEvent(pLogEvent, true);
        }

        public override void EndTimedEvent(string pLogEvent)
        {
            // Unlike the other methods, this has no _isInitialized check and always forwards
            // straight to FlurryAdapter.
            FlurryAdapter.Instance.EndTimedEvent(pLogEvent);
        }
    }

}
