using System;
using System.Collections.Generic;

namespace ZALREVIA.Shared.Utility
{
	/// <summary>
	/// What is the Event Aggregator?
	/// Sometimes you need to pass messages from ViewModels to other ViewModels. 
	/// These messages can pass simple text, to a strongly typed object.
	/// </summary>
	public static class EventAggregator
    {
		/// <summary>
		/// Handlers are keyed by the type argument, so Publish&lt;Derived&gt; does not reach
		/// Subscribe&lt;Base&gt; handlers.
		/// </summary>
		private static readonly Dictionary<Type, List<Delegate>> eventHandlers = new Dictionary<Type, List<Delegate>>();

		public static void Subscribe<TEvent>(Action<TEvent> handler)
		{
			var eventType = typeof(TEvent);
			if (!eventHandlers.ContainsKey(eventType))
			{
				eventHandlers[eventType] = new List<Delegate>();
			}
			// Duplicate subscriptions are kept, and each one runs on every publish.
			eventHandlers[eventType].Add(handler);
		}

		public static void Publish<TEvent>(TEvent eventArgs)
		{
			var eventType = typeof(TEvent);
			if (eventHandlers.ContainsKey(eventType))
			{
				// Handlers run synchronously in subscription order on the publisher's thread. An
				// exception stops the remaining handlers.
				foreach (var handler in eventHandlers[eventType])
				{
					((Action<TEvent>)handler)(eventArgs);
				}
			}
		}
	}
}
