/*
 * Base for groups of UI commands: subclasses fill a shared key-to-command lookup in CreateCommands
 * and can keep key/command pairs in commandTupleList, using IsIdleState to gate commands.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;

namespace LORRAVIA.CommonCode {
    public abstract class CommandList {
        protected IActiveOpViewRetriever avr { get; }

        public abstract void CreateCommands(Dictionary<string, IUICommandModel> lookup);

        public CommandList(IActiveOpViewRetriever avr) {
            this.avr = avr;
            commandTupleList = new List<Tuple<string, IUICommandModel>>();
        }

        public bool IsIdleState() {
            // Returns false when there is no operation manager, so commands gated on it stay
            // disabled until one exists.
            return avr.OperationManager?.isIdleState ?? false;
        }

        public List<Tuple<string, IUICommandModel>> commandTupleList { get; }

        public static Tuple<string, IUICommandModel> CreateTuple(string str, IUICommandModel model) {
            return Tuple.Create(str, model);
        }
    }
}
