/*
 * Maps game events to lists of commands and runs every command of an event when the EventRelay
 * delivers it. Registration with the relay is by the event's type, so one registration covers all
 * keys of that type. It is dropped only when no key of that type has commands left. Each list
 * holds at most one command per concrete type, and completions and kills are reported back through
 * the relay as CommandCenterEvents.
 */
using Evrivik.Core.Singleton;
using System;
using System.Collections.Generic;
using Evrivik.Core.Events;

namespace Evrivik.Core.Command
{
    /*
     * Singleton that plays commands at events.
     * Can execute multiple commands at one event.
     */
    public class CommandCenter : BaseSingleton<CommandCenter>, IEventObserver
    {
        private Dictionary<IComparable, List<ICommand>> commands;

        //===============================================================================
        // SINGLETON SETUP

        public override void Initialize()
        {
            base.Initialize();
            // Every other method uses this dictionary, so Initialize must run first.
            this.commands = new Dictionary<IComparable, List<ICommand>>();
        }

        public override void DestroySingleton()
        {
            EventRelay.UnregisterFromAll(this);
            base.DestroySingleton();
        }

        //===============================================================================
        // COMMANDS

        public void AddCommand(IComparable gameEvent, ICommand command)
        {
            // Registration happens on every call, before the duplicate check.
            EventRelay.Register(this, gameEvent.GetType());

            if (!this.commands.ContainsKey(gameEvent))
            {
                this.commands[gameEvent] = new List<ICommand>();
            }

            bool alreadyExists = false;

            //check that the type of the command we're adding isn't already in the list
            foreach (ICommand existingCommand in this.commands[gameEvent])
            {
                // Compares exact runtime types, so a subclass of an existing command counts as
                // different; a second instance of the same type is dropped and the first one kept.
                if (existingCommand.GetType() == command.GetType())
                {
                    alreadyExists = true;
                    break;
                }
            }

            if (!alreadyExists)
            {
                this.commands[gameEvent].Add(command);
            }
        }

        /// <summary>
        /// Removes only the first command that is a T (subclasses included); the break right after
        /// removal keeps the foreach from continuing over the changed list. Kill's result decides
        /// only whether CommandKilled is dispatched, and the removal happens either way.
        /// </summary>
        public void RemoveCommand<T>(IComparable gameEvent, bool kill = true) where T : ICommand
        {
            if (this.commands.ContainsKey(gameEvent))
            {
                foreach (ICommand command in this.commands[gameEvent])
                {
                    if (command is T)
                    {
                        if (this.commands[gameEvent].Contains(command))
                        {
                            if (kill)
                            {
                                if (command.Kill())
                                {
                                    EventRelay.Dispatch(CommandCenterEvents.CommandKilled, command);
                                }
                            }

                            this.commands[gameEvent].Remove(command);
                        }
                        break;
                    }
                }

                // Unregisters only when this list is empty and no other key of the same event type
                // still has commands.
                if (this.commands[gameEvent].Count == 0 && !this.HasCommandsForType(gameEvent.GetType()))
                {
                    EventRelay.Unregister(this, gameEvent.GetType());
                }
            }
        }

        /// <summary>
        /// Optionally kills every command, then empties the list; the empty list stays in the
        /// dictionary, which HasCommandsForType ignores because it checks Count.
        /// </summary>
        public void RemoveCommandsForEvent(IComparable gameEvent, bool killAll = true)
        {
            if (this.commands.ContainsKey(gameEvent))
            {
                if (killAll)
                {
                    foreach (ICommand command in this.commands[gameEvent])
                    {
                        if (command.Kill())
                        {
                            EventRelay.Dispatch(CommandCenterEvents.CommandKilled, command);
                        }
                    }
                }
                this.commands[gameEvent].Clear();

                if (!this.HasCommandsForType(gameEvent.GetType()))
                {
                    EventRelay.Unregister(this, gameEvent.GetType());
                }
            }
        }

        //===============================================================================
        // IEVENTOBSERVER IMPL.

        void IEventObserver.HandleEvent(IComparable gameEvent, object data)
        {
            if (this.commands.ContainsKey(gameEvent))
            {
                // Each command receives the event data and OnCommandExecuted as its completion
                // callback.
                this.commands[gameEvent].ForEach(command => command.Execute(this.OnCommandExecuted, data));
            }
        }

        //===============================================================================
        // HANDLERS

        private void OnCommandExecuted(ICommand command)
        {
            // Runs when a command reports completion through the callback passed in HandleEvent.
            EventRelay.Dispatch(CommandCenterEvents.CommandExecutionCompleted, command);
        }

        /// <summary>
        /// Linear scan over all keys; true if any key of exactly this type has a non-empty list.
        /// </summary>
        private bool HasCommandsForType(Type eventType)
        {
            foreach (KeyValuePair<IComparable, List<ICommand>> entry in this.commands)
            {
                if (entry.Key.GetType() == eventType && entry.Value.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
