/*
 * The tests hook one recorder, OnPause, into the shared EventDispatcher for PauseStart and
 * PauseEnd at Validator priority and for LevelStart at Indicator priority. The actions' events
 * pass through it, so each test can check which events were sent and can cancel a pause start or
 * stop through a flag. xUnit builds a fresh instance for each test, so the constructor and Dispose
 * bracket every test.
 */
using System;
using System.Collections.Generic;
using Pankapu;
using Xunit;
using Priority = Pankapu.EventDispatcher.EPriority;

namespace Game.Tests
{
	/// <summary>Life cycle of the game's actions under AbstractAction and ActionManager.</summary>
	public class ActionLifecycleTests : IDisposable
	{
		/// <summary>
		/// Events in the order the recorder got them; the tests read them by index, so the first
		/// Start of a test is m_seen[0].
		/// </summary>
		private readonly List<AbstractEvent> m_seen = new List<AbstractEvent>();
		/// <summary>
		/// Read at each event, so setting one midway through a test changes only the Start or Stop
		/// calls after it.
		/// </summary>
		private bool m_cancelStart, m_cancelStop;

		public ActionLifecycleTests()
		{
			EventDispatcher.Singleton.addEventHandler(EEventType.PauseStart, Priority.Validator, OnPause);
			EventDispatcher.Singleton.addEventHandler(EEventType.PauseEnd, Priority.Validator, OnPause);
			EventDispatcher.Singleton.addEventHandler(EEventType.LevelStart, Priority.Indicator, OnPause);
		}

		public void Dispose()
		{
			EventDispatcher.Singleton.removeEventHandler(EEventType.PauseStart, Priority.Validator, OnPause);
			EventDispatcher.Singleton.removeEventHandler(EEventType.PauseEnd, Priority.Validator, OnPause);
			EventDispatcher.Singleton.removeEventHandler(EEventType.LevelStart, Priority.Indicator, OnPause);
			// The handlers are removed first, so these three dispatches are neither recorded nor
			// cancelled by this instance.
			EventDispatcher.Singleton.Dispatch(new PauseStartEvent());
			EventDispatcher.Singleton.Dispatch(new PauseEndEvent());
			EventDispatcher.Singleton.Dispatch(new LevelStartEvent());
		}

		private void OnPause(PankapuEventArgs args)
		{
			m_seen.Add(args.Event);
			if (args.Event is PauseStartEvent && m_cancelStart) args.Event.IsCancelled = true;
			if (args.Event is PauseEndEvent && m_cancelStop) args.Event.IsCancelled = true;
		}

		[Fact]
		public void LastingActionRunsInTheManagerUntilStopped()
		{
			PauseAction pause = new PauseAction { PauseType = EPauseType.Dialog };
			int stopped = 0;
			pause.OnStopped += (s, e) => stopped++;

			Assert.True(pause.Start());
			Assert.True(pause.IsRunning);
			Assert.Contains(pause, ActionManager.Singleton.ThrowedActions);
			Assert.Same(pause, m_seen[0].Action);
			Assert.Equal(EPauseType.Dialog, ((PauseStartEvent)m_seen[0]).PauseType);
			// Starting an action that is already running is expected to return false.
			Assert.False(pause.Start());

			// A cancelled stop event keeps it running, without OnStopped.
			m_cancelStop = true;
			pause.Stop();
			Assert.True(pause.IsRunning);
			Assert.Equal(0, stopped);

			// With the flag cleared, the next Stop goes through: OnStopped fires once and the
			// manager drops the action.
			m_cancelStop = false;
			pause.Stop();
			Assert.False(pause.IsRunning);
			Assert.Equal(1, stopped);
			Assert.DoesNotContain(pause, ActionManager.Singleton.ThrowedActions);
		}

		[Fact]
		public void CancelledStartRefusesTheAction()
		{
			m_cancelStart = true;
			PauseAction pause = new PauseAction { PauseType = EPauseType.Pause };

			Assert.False(pause.Start());
			Assert.False(pause.IsRunning);
			Assert.DoesNotContain(pause, ActionManager.Singleton.ThrowedActions);
		}

		[Fact]
		public void InstantAndCheckingActionsNeverEnterTheManager()
		{
			LevelStartAction levelStart = new LevelStartAction();
			int stopped = 0;
			levelStart.OnStopped += (s, e) => stopped++;

			Assert.True(levelStart.Start());
			Assert.False(levelStart.IsRunning);
			// An instant action is expected to finish inside Start, so OnStopped has fired once
			// and IsRunning is already false.
			Assert.Equal(1, stopped);
			Assert.Single(m_seen);

			PauseAction check = new PauseAction { IsChecking = true };
			Assert.True(check.Start());
			// A checking start still sends its event, the second one recorded here, flagged
			// IsChecking, yet the action does not join the manager.
			Assert.True(m_seen[1].IsChecking);
			Assert.DoesNotContain(check, ActionManager.Singleton.ThrowedActions);
		}
	}
}
