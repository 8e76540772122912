/*
 * Checks FSM<int> only through its public calls: states 1 and 2 are registered, a second Idle and
 * an unknown default id are refused, and two updates show that the default state is entered first
 * and Idle's transition to Run is taken only on the next tick, with Idle then reported as the last
 * state.
 */
using Common;
using Xunit;

namespace Game.Tests
{
    public class FsmTests
    {
        class Idle : FSMState<int>
        {
            public Idle() : base(1) { }
            /// <summary>
            /// Always asks for state 2, so Idle hands over to Run the first time the machine checks
            /// it.
            /// </summary>
            protected override int CheckTransImp(float dt) { return 2; }
        }

        class Run : FSMState<int>
        {
            public int Entered;
            public Run() : base(2) { }
            protected override bool OnEnter() { Entered++; return true; }
        }

        [Fact]
        public void DefaultStateEntersFirstAndTransitionRunsOnNextTick()
        {
            var fsm = new FSM<int>(0);
            var run = new Run();
            Assert.True(fsm.AddState<Idle>());
            Assert.True(fsm.AddState(run));
            Assert.False(fsm.AddState<Idle>());
            Assert.True(fsm.SetDefaultStateId(1));
            Assert.False(fsm.SetDefaultStateId(7));

            fsm.Update(0.1f);
            Assert.Equal(1, fsm.GetCurrentState().GetId());
            fsm.Update(0.1f);
            Assert.Equal(2, fsm.GetCurrentState().GetId());
            Assert.Equal(1, run.Entered);
            Assert.Equal(1, fsm.GetLastState().GetId());
        }
    }
}
