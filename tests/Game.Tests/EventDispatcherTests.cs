/*
 * Registers named handlers on the shared EventDispatcher singleton and records the order in which
 * they run. The tests use this to check priority order, cancelling, the checking flag, and the
 * deferral of adds and removes. Listen wraps each handler so its name is logged before its
 * optional body runs, and it keeps the registration so Dispose can undo it. Because the dispatcher
 * is shared across tests, Dispose removes every handler and then dispatches both event types used
 * here so those removals take effect.
 */
using System;
using System.Collections.Generic;
using Pankapu;
using Xunit;
using Priority = Pankapu.EventDispatcher.EPriority;

namespace Game.Tests
{
	/// <summary>Dispatch rules of the game's EventDispatcher, through its own events.</summary>
	public class EventDispatcherTests : IDisposable
	{
		private readonly List<string> m_calls = new List<string>();
		/// <summary>
		/// Holds every registration, including ones made inside a handler body, so Dispose can
		/// remove each one from the singleton.
		/// </summary>
		private readonly List<Tuple<EEventType, Priority, PankapuEventHandler>> m_added = new List<Tuple<EEventType, Priority, PankapuEventHandler>>();

		private PankapuEventHandler Listen(EEventType type, Priority priority, string name, Action<PankapuEventArgs> body = null)
		{
			// The name is logged before the body runs, so inside a body m_calls.Count already
			// counts the current call.
			PankapuEventHandler handler = args => { m_calls.Add(name); if (body != null) body(args); };
			EventDispatcher.Singleton.addEventHandler(type, priority, handler);
			m_added.Add(Tuple.Create(type, priority, handler));
			return handler;
		}

		public void Dispose()
		{
			foreach (var added in m_added)
				EventDispatcher.Singleton.removeEventHandler(added.Item1, added.Item2, added.Item3);
			// Removals apply at the next dispatch of each type.
			EventDispatcher.Singleton.Dispatch(new DodgeStartEvent());
			EventDispatcher.Singleton.Dispatch(new DodgeEndEvent());
		}

		[Fact]
		public void ListenersRunInPriorityOrderAndCancelStopsTheRest()
		{
			Listen(EEventType.DodgeStart, Priority.Condition, "condition");
			Listen(EEventType.DodgeStart, Priority.Indicator, "indicator");
			Listen(EEventType.DodgeStart, Priority.Modifier, "modifier");
			Listen(EEventType.DodgeStart, Priority.Validator, "validator");

			EventDispatcher.Singleton.Dispatch(new DodgeStartEvent());
			// Handlers run by priority level (Modifier, Validator, Indicator, Condition), not in
			// the order they were registered.
			Assert.Equal(new[] { "modifier", "validator", "indicator", "condition" }, m_calls);

			m_calls.Clear();
			// Both new handlers join the Validator level after the first validator, and they are
			// in place for the next dispatch.
			Listen(EEventType.DodgeStart, Priority.Validator, "canceller", args => args.Event.IsCancelled = true);
			Listen(EEventType.DodgeStart, Priority.Validator, "same level, after");
			DodgeStartEvent e = new DodgeStartEvent();
			EventDispatcher.Singleton.Dispatch(e);

			Assert.True(e.IsCancelled);
			// Cancelling skips the later handler at the same level as well as every lower level.
			Assert.Equal(new[] { "modifier", "validator", "canceller" }, m_calls);
		}

		[Fact]
		public void CheckingEventStopsBeforeIndicator()
		{
			Listen(EEventType.DodgeEnd, Priority.Modifier, "modifier");
			Listen(EEventType.DodgeEnd, Priority.Validator, "validator");
			Listen(EEventType.DodgeEnd, Priority.Indicator, "indicator");
			Listen(EEventType.DodgeEnd, Priority.Condition, "condition");

			// With IsChecking set, only the Modifier and Validator levels run.
			EventDispatcher.Singleton.Dispatch(new DodgeEndEvent { IsChecking = true });

			Assert.Equal(new[] { "modifier", "validator" }, m_calls);
		}

		[Fact]
		public void AddingAndRemovingAreDeferredToTheNextDispatch()
		{
			PankapuEventHandler late = args => m_calls.Add("late");
			PankapuEventHandler first = null;
			first = Listen(EEventType.DodgeStart, Priority.Modifier, "first", args =>
			{
				// Count is 1 only during the first dispatch, so late is added once; it is also
				// recorded in m_added so Dispose removes it.
				if (m_calls.Count == 1)
				{
					EventDispatcher.Singleton.addEventHandler(EEventType.DodgeStart, Priority.Condition, late);
					m_added.Add(Tuple.Create(EEventType.DodgeStart, Priority.Condition, late));
				}
			});

			EventDispatcher.Singleton.Dispatch(new DodgeStartEvent());
			Assert.Equal(new[] { "first" }, m_calls);

			EventDispatcher.Singleton.Dispatch(new DodgeStartEvent());
			// late is not called in the dispatch that added it; from the next dispatch on, it runs
			// as a Condition handler after first.
			Assert.Equal(new[] { "first", "first", "late" }, m_calls);

			// Removed now, still there until the next dispatch of the type starts.
			EventDispatcher.Singleton.removeEventHandler(EEventType.DodgeStart, Priority.Modifier, first);
			m_calls.Clear();
			EventDispatcher.Singleton.Dispatch(new DodgeStartEvent());
			Assert.Equal(new[] { "late" }, m_calls);
		}
	}
}
