/*
 * Moves between states by looking up the pair of a trigger and the current state in a transition
 * table. A lookup that finds no pair throws InvalidTransitionException and leaves the state
 * unchanged. ResetTo sets any state without consulting the table.
 */
using System;
using System.Collections.Generic;
using com.aldalin.brasalor.Commons.Helpers.CommonObjects;

namespace com.aldalin.neofiscaldriver.FRCore.Classes.Helpers.StateMachine
{
    /// <summary>
    /// Конечный автомат по таблице переходов (триггер, из состояния) -> в состояние.
    /// GetNext только находит следующее состояние, MoveNext переходит в него.
    /// </summary>
    public class SimpleStateMachine<TState, TTrigger>
    {
        /// <summary>
        /// Tuple compares its items by value, so equal trigger and state pairs find the same entry.
        /// </summary>
        private readonly Dictionary<Tuple<TTrigger, TState>, TState> transitions = new Dictionary<Tuple<TTrigger, TState>, TState>();

        private TState State { get; set; }

        public SimpleStateMachine(TState initialState)
        {
            State = initialState;
        }

        public void AddTransition(TTrigger trigger, TState from, TState to)
        {
            // Adding the same pair again replaces its target state instead of throwing.
            transitions[Tuple.Create(trigger, from)] = to;
        }

        public TState GetNext(TTrigger trigger)
        {
            TState next;
            if (!transitions.TryGetValue(Tuple.Create(trigger, State), out next))
                throw new InvalidTransitionException("Некорректный переход из состояния [{0}] триггером [{1}]".FillWith(State, trigger));

            return next;
        }

        public TState MoveNext(TTrigger trigger)
        {
            // If GetNext throws, the assignment does not happen and the state stays as it was.
            State = GetNext(trigger);
            return State;
        }

        public void ResetTo(TState state)
        {
            State = state;
        }
    }
}
