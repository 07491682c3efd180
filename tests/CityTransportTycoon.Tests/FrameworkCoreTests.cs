/*
 * Exercises the framework core through small test types: RecordingCommand records the data each
 * execution receives, and Recorder records every event it handles and can unregister another
 * observer in the middle of a dispatch. The first test rebuilds the CommandCenter singleton, binds
 * a command to an event and dispatches events of two enum types. It then destroys and rebuilds the
 * singleton so that later tests find it initialized. The timer test steps frames by fixed seconds
 * and counts ticks and completions, and the pool test checks that a recycled instance is handed
 * out again and that destroying the pool destroys its instances after one frame.
 */
using System;
using System.Collections.Generic;
using Evrivik.Core.Command;
using Evrivik.Core.Events;
using Evrivik.Core.Singleton;
using Evrivik.Core.Time;
using Evrivik.CTTT.CityTransportTycoon.Scripts.City.Sectors.Highlight;
using UnityEngine;
using Xunit;

namespace CityTransportTycoon.Tests
{
    /// <summary>The maker's framework core through the game's own users: event relay, singletons, timers and pools.</summary>
    public class FrameworkCoreTests
    {
        private class RecordingCommand : ICommand
        {
            public readonly List<object> Executions = new List<object>();

            public bool WasKilled { get; set; }

            public void Execute(Action<ICommand> onCommandExecuted = null, params object[] data)
            {
                // Stores only the first data argument, or null when the dispatch carried no data.
                Executions.Add(data.Length > 0 ? data[0] : null);
            }

            public bool Kill()
            {
                return true;
            }
        }

        private enum TestEvent
        {
            First,
            Second
        }

        private enum OtherEvent
        {
            First
        }

        private class Recorder : IEventObserver
        {
            public readonly List<IComparable> Events = new List<IComparable>();
            /// <summary>
            /// When set, handling any event unregisters this observer from every event type.
            /// </summary>
            public IEventObserver ToUnregister;

            public void HandleEvent(IComparable gameEvent, object data)
            {
                Events.Add(gameEvent);

                if (ToUnregister != null)
                {
                    EventRelay.UnregisterFromAll(ToUnregister);
                }
            }
        }

        [Fact]
        public void EventsReachOnlyTheObserversOfTheirTypeAndSingletonIsBuiltOnce()
        {
            // Destroying first makes the instance below a fresh one, whatever earlier tests left.
            BaseSingleton<CommandCenter>.DestroyInstance();
            BaseSingleton<CommandCenter>.InstantiateAndInitialize();
            CommandCenter center = CommandCenter.Instance;
            // A second Instantiate keeps the existing instance.
            BaseSingleton<CommandCenter>.Instantiate();
            Assert.Same(center, BaseSingleton<CommandCenter>.Instance);
            Assert.True(center.IsInitialized);

            var command = new RecordingCommand();
            // The center runs this command when TestEvent.Second is dispatched and passes on the
            // dispatch's data.
            center.AddCommand(TestEvent.Second, command);
            var recorder = new Recorder();
            EventRelay.Register(recorder, typeof(TestEvent));

            // The recorder is registered for TestEvent only, so it misses OtherEvent.First even
            // though both enums have a member named First.
            EventRelay.Dispatch(OtherEvent.First, "other type");
            // No command is bound to TestEvent.First, so only the recorder gets it.
            EventRelay.Dispatch(TestEvent.First);
            EventRelay.Dispatch<TestEvent>(TestEvent.Second, "data");
            Assert.Equal(new IComparable[] { TestEvent.First, TestEvent.Second }, recorder.Events);
            Assert.Equal(new object[] { "data" }, command.Executions);

            // An observer unregistered by an earlier one during the same dispatch is not reached.
            recorder.ToUnregister = center;
            // Removing the center and registering it again puts it behind the recorder, so the
            // recorder runs first and unregisters it.
            EventRelay.Unregister(center, typeof(TestEvent));
            EventRelay.Register(center, typeof(TestEvent));
            EventRelay.Dispatch(TestEvent.Second);
            Assert.Single(command.Executions);
            EventRelay.UnregisterFromAll(recorder);

            // Destroying resets IsInitialized and the next Instance access builds a new,
            // uninitialized instance, so the test initializes one again for whoever runs next.
            BaseSingleton<CommandCenter>.DestroyInstance();
            Assert.False(center.IsInitialized);
            Assert.NotSame(center, CommandCenter.Instance);
            Assert.False(CommandCenter.Instance.IsInitialized);
            BaseSingleton<CommandCenter>.InstantiateAndInitialize();
        }

        [Fact]
        public void TimerFiresAndRepeatsOnFrames()
        {
            int ticks = 0;
            int completions = 0;
            // The timer ticks every second; as traced below, it ticks twice and then completes.
            Timer timer = Timer.Start(1f, () => completions++, 1, () => ticks++);

            // At 0.6 s there is no tick yet, at 1.2 s the first tick, and at 2.1 s the second
            // tick, the completion and the end of activity.
            Engine.RunFrame(0.6f);
            Assert.Equal(0, ticks);
            Engine.RunFrame(0.6f);
            Assert.Equal(1, ticks);
            Assert.True(timer.IsActive);
            Engine.RunFrame(0.9f);
            Assert.Equal((2, 1), (ticks, completions));
            Assert.False(timer.IsActive);

            // After Restart, one more second gives the third tick; after Stop, five more seconds
            // add neither ticks nor a completion.
            timer.Restart();
            Engine.RunFrame(1f);
            timer.Stop();
            Engine.RunFrame(5f);
            Assert.Equal((3, 1), (ticks, completions));
        }

        [Fact]
        public void PoolRecyclesInstances()
        {
            var prefab = new GameObject("HighlightPanel");
            prefab.AddComponent<MeshRenderer>();
            prefab.AddComponent<HighlightPanel>();
            // The pool starts with one instance, yet the second Acquire still gets a new one
            // instead of failing.
            var pool = new UPool.Pool<HighlightPanel>(1, prefab, null, true);

            HighlightPanel first = pool.Acquire();
            HighlightPanel second = pool.Acquire();
            Assert.NotSame(first, second);
            Assert.True(first.gameObject.activeSelf);

            first.Recycle();
            Assert.False(first.gameObject.activeSelf);
            Assert.Same(first, pool.Acquire());
            Assert.True(first.gameObject.activeSelf);

            pool.Destroy(true);
            // Unity destroys objects at the end of a frame, so one frame runs before the destroyed
            // instances compare equal to null.
            Engine.RunFrame(0f);
            Assert.True(first == null && second == null);
        }
    }
}
